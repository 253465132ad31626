/*
 * Loads a scene by index after releasing inactive UI draw calls, unloading unused assets and
 * collecting garbage, then waiting one frame and the end of the next.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {

	public void Load(int id)
	{
		StartCoroutine(DelayOne(id));
	}
	
	IEnumerator DelayOne(int id)
	{
		UIDrawCall.ReleaseInactive();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		yield return null;
		
		StartCoroutine(DelayTime(id));
	}
	
	IEnumerator DelayTime(int id)
	{
		yield return new WaitForEndOfFrame();
        Application.LoadLevel(id);
	}
	
	
}
