/*
 * Plays a sound when spawned; looping sounds keep their result so that despawning fades them out,
 * while one-shot sounds are left to finish.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnedSounds : MonoBehaviour 
{
	public string sfx;
	public bool follow = true;
	public bool looping = true;
	public float fadeOutTime = 1.0f;
	
	private PlaySoundResult _result;
	
	void OnSpawned()
	{
		if (looping)
			_result = GameManager.PlaySoundAndSave(sfx, transform, follow, 1.0f);
		else
			GameManager.PlaySound(sfx, transform, follow, 1.0f);
	}
	
	void OnDespawned()
	{
		if (_result != null)
		{
			_result.ActingVariation.FadeOutNow(fadeOutTime);
			_result = null;
		}
	}
}
