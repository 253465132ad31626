/*
 * Spreads out the gates placed by a spawn manager so that gates next to each other by height are
 * at least minDistanceFromLast apart horizontally. Trigger starts React only while _called is
 * unset. React waits a frame and collects the GatePositioner of every obstacle in obstacleList. It
 * orders them by y, then walks them from lowest to highest. Each gate that is too close to the one
 * below is asked to Reposition beside it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GateSpawnManager : SpawnManager 
{
	public float minDistanceFromLast = 0F;
	
	public override void Trigger ()
	{
		//Only let the gate adjustment run once while _called is set.
		if(!_called)
		{
			_called = true;
			StartCoroutine(React ());
		}
	}
	
	IEnumerator React()
	{
		GatePositioner[] gates = new GatePositioner[1];
		// Yielding pauses React for one frame before obstacleList is read.
		yield return 1;
		
		if(obstacleList != null && obstacleList.Count > 0)
		{
			gates = new GatePositioner[obstacleList.Count];
			int curIndex = 0;
			foreach(Obstacle ob in obstacleList)
			{
				gates[curIndex] = ob.transform.GetComponent<GatePositioner>();
				curIndex++;
			}
		}
		
		//Sort the gates in order of lowest to highest
		if(obstacleList != null && obstacleList.Count > 0)
		{
			GatePositioner[] finalGates = new GatePositioner[gates.Length];
			GatePositioner highestGate = gates[0];
			for(int i = 0; i < gates.Length; i++)
			{
				if(gates[i].transform.position.y > highestGate.transform.position.y)
				{
					highestGate = gates[i];
				}
			}
			finalGates[gates.Length-1] = highestGate;
			
			// Each slot starts at the highest gate and takes the lowest gate whose y is still
			// above the previous slot's, building an ascending order one slot at a time.
			for(int i = 0; i < gates.Length - 1; i++)
			{
				finalGates[i] = highestGate;
				for(int t = 0; t < gates.Length; t++)
				{
					if(gates[t].transform.position.y < finalGates[i].transform.position.y)
					{
						if(i == 0)
						{
							finalGates[i] = gates[t];
						}
						else
						{
							if(gates[t].transform.position.y > finalGates[i-1].transform.position.y)
							{
								finalGates[i] = gates[t];
							}
						}
					}
				}
			}
			
			
			//Do the actual gate adjustment from lowest to highest
			for(int i = 0; i < finalGates.Length; i++)
			{
				if(i == 0)
				{
					continue;
				}
				if((finalGates[i].transform.position.x - finalGates[i-1].transform.position.x).Positive() < minDistanceFromLast)
				{
					// The gate below may itself have moved earlier in this loop, so its current x
					// is used and the spacing carries on upward.
					finalGates[i].Reposition(finalGates[i-1].transform.position.x, minDistanceFromLast);
				}
			}
		}
	}
}
