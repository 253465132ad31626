using UnityEngine;
using PathologicalGames;

/// <summary>
/// No members; it can only act as a marker component.
/// </summary>
public class StarglowArea : MonoBehaviour {
}
