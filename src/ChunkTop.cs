/*
 * An empty marker whose position Chunk reads as the chunk's top edge.
 */
using UnityEngine;

public class ChunkTop : MonoBehaviour {

}
