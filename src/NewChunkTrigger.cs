/*
 * Requests the next level chunk when the ship, or one of its children that passes the filters,
 * enters this trigger, and places it at the parent chunk's top height.
 */
using UnityEngine;
using System.Collections;

public class NewChunkTrigger : BaseTrigger
{
    protected Chunk parentChunk;

    protected virtual void Start()
    {
        parentChunk = transform.parent.GetComponent<Chunk>();
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
		if (other.gameObject == GameManager.StarShipObject ||
			other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
		{
            StartCoroutine(WaitFrame());
        }
    }

    /// <summary>
    /// The request is made one frame after contact; each qualifying entry starts its own request.
    /// </summary>
    protected IEnumerator WaitFrame()
    {
        yield return null;
        GameManager.LevelManagerRef.RequestNewChunk(new Vector3(0.0f, parentChunk.ChunkTopY, 0.0f));
    }
}
