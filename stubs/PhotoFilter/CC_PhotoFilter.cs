// Stand-in for the CC_PhotoFilter image effect (a camera renderer effect that tints the picture): it keeps
// its colour, its density (how strong the tint is, 0 to 1) and whether it is enabled; nothing is drawn.
using UnityEngine;

public class CC_PhotoFilter : MonoBehaviour
{
    public Color color = Color.white;
    [Range(0f, 1f)]
    public float density;
}
