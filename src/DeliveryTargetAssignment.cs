/*
 * Activates a random number of managed DeliveryTargets each time the group is spawned. Start
 * clamps min and max to the list size, OnSpawned rolls how many to activate, and SpawnActionDelay
 * calls SpawnActions on that many shuffled targets over three frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeliveryTargetAssignment : MonoBehaviour 
{
    public DeliveryTarget [] deliveryTargetList;
    public int min = 1;
    public int max = -1;

	// Use this for initialization
	void Start () 
    {
        // min is clamped to the range 0 to Length, and a max below 1 or above Length means all
        // targets; for example, 4 targets with max -1 gives max 4.
        if (min < 0)
        {
            min = 0;
        }
        else if (min > deliveryTargetList.Length)
        {
            min = deliveryTargetList.Length;
        }

        if (max < 1 || max > deliveryTargetList.Length)
        {
            max = deliveryTargetList.Length;
        }
	}
	
	void OnSpawned()
    {
        // The + 1 makes the roll inclusive, so min 1 and max 4 gives 1 to 4 targets; a roll of 0
        // activates none.
        int numToSpawn = UnityEngine.Random.Range(min, max + 1);

        if (numToSpawn > 0)
        {
            StartCoroutine(SpawnActionDelay(numToSpawn));
        }
        else
        {
            return;
        }
    }

    void OnDespawned()
    {
        // Stopping coroutines abandons an unfinished selection, so no target is activated after
        // despawn.
        StopAllCoroutines();
    }

    IEnumerator SpawnActionDelay(int numToSpawn)
    {
        List<DeliveryTarget> shuffledList = new List<DeliveryTarget>();

        // One step per frame: copy the list, shuffle it, then activate the first numToSpawn.
        // Example: 4 targets with numToSpawn = 2 gives two random ones.
        for (int i = 0; i < 3; i++)
        {
            yield return null;
            switch (i)
            {
                case 0:
                    foreach (DeliveryTarget dt in deliveryTargetList)
                    {
                        shuffledList.Add(dt);
                    }
                    break;
                case 1:
                    shuffledList.Shuffle();
                    break;
                case 2:
                    // Only the first numToSpawn entries of the shuffled copy receive SpawnActions.
                    int count = 0;
                    for (int j = 0; j < deliveryTargetList.Length; j++)
                    {
                        count++;
                        if (count <= numToSpawn)
                        {
                            shuffledList[j].SpawnActions();
                        }
                        else
                        {
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
