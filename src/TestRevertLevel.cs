/*
 * Loads scene index toLoad three seconds after Start. ReleaseInactive frees UI draw calls, unloads
 * unused assets and forces a collection after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class TestRevertLevel : MonoBehaviour 
{
	public int toLoad;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(Reload());
	}
	
	IEnumerator Reload()
	{
		yield return new WaitForSeconds(3f);
		Application.LoadLevel(toLoad);
	}
	
	IEnumerator ReleaseInactive()
	{
		yield return new WaitForSeconds(1.5f);
		UIDrawCall.ReleaseAll();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
