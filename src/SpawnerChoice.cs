/*
 * Picks one weighted choice per spawn and enables its spawner, or its spawn area if it has no
 * spawner; every other choice has its coroutines stopped and is disabled.
 */
using UnityEngine;

public class SpawnerChoice : MonoBehaviour 
{
	[System.Serializable]
	public class CHOICES
	{
		public SpawnerNew spawner;
		public SpawnArea spawnArea;
		public int rate;
		
		public int __lowRate, __highRate;
	}
	
	public CHOICES[] choices;
	
	private int _fullRate = 0;
	
	void Awake () 
	{
		//populate the rate ranges for each spawn
		if (choices != null)
		{
			for (int i = 0; i < choices.Length; i++)
			{
				// Ranges tile 1 to the total: rates 2 and 3 give 1-2 and 3-5 with a total of 5, so
				// a draw of 4 picks the second, while a zero rate gives an empty range that is
				// never picked.
				choices[i].__lowRate = _fullRate + 1;
				_fullRate += choices[i].rate;
				choices[i].__highRate = _fullRate;
			}
		}
	}
	
	void OnSpawned()
	{
		if (choices != null)
		{
			// The draw runs from 1 to the total, the span that the choices' ranges cover.
			int rand = Random.Range(1, _fullRate + 1);
			
			foreach (CHOICES choice in choices)
			{
				if (rand >= choice.__lowRate && rand <= choice.__highRate)
				{
					if (choice.spawner != null)
						choice.spawner.enabled = true;
					else if (choice.spawnArea != null)
						choice.spawnArea.enabled = true;
				}
				else
				{
					if (choice.spawner != null)
					{
						choice.spawner.StopAllCoroutines();
						choice.spawner.enabled = false;
					}
					else if (choice.spawnArea != null)
					{
						choice.spawnArea.StopAllCoroutines();
						choice.spawnArea.enabled = false;
					}
				}
			}
		}
	}
}
