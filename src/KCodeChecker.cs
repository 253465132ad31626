using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cheat pad: watches the on-screen controller buttons and, when the latest presses spell the
/// code, shows the given objects (the hidden debug tools), as QuickDebugActivator does.
/// </summary>
public class KCodeChecker : MonoBehaviour
{
	public string[] code = { "up", "up", "down", "down", "left", "right", "left", "right", "b", "a" };
	public GameObject[] objectsToEnable;

	private List<string> _presses = new List<string>();

	/// <summary>
	/// Keeps only as many presses as the code is long, so a wrong press just drops out of the
	/// window and the code can be started again at any time.
	/// </summary>
	public void RecordPress(string codeID)
	{
		_presses.Add(codeID);
		if (_presses.Count > code.Length)
			_presses.RemoveAt(0);
		if (_presses.Count < code.Length)
			return;

		for (int i = 0; i < code.Length; i++)
		{
			if (_presses[i] != code[i])
				return;
		}

		// Cleared so the last presses of this code cannot start the next one.
		_presses.Clear();
		foreach (GameObject go in objectsToEnable)
			go.SetActive(true);
	}
}
