/*
 * Holds a tk2d sprite collection and a path string set in the inspector, with no behaviour of its
 * own.
 */
using UnityEngine;

public class PrecheckDevice : MonoBehaviour
{
    #region Members

    #region Public

    public tk2dSpriteCollectionData mainCollectionData;
    public string highQPath;

    #endregion

    #endregion



    #region MonoBehaviour Functions

    void Awake()
    {
    }

    #endregion
}
