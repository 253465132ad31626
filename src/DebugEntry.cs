using UnityEngine;

/// <summary>
/// Tags a debug-menu input with the setting it drives; ListConfirmButton reads varType and applies
/// the typed number.
/// </summary>
public class DebugEntry : MonoBehaviour
{
	public enum VARTYPE
	{
		horizontalSpeed,
		verticalSpeed,
		tiltFactor,
		kernelWidth
	}

	public VARTYPE varType;
}
