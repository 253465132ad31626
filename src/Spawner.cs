/*
 * Spawns one enemy into the Enemies pool under a name built from the prefix of the entry matching
 * spawnType plus a variant from variantList. Placement is on the spawner itself, at a random x
 * within a range with a random z angle, or on a random Transform among its children, always at
 * depth 1.95.
 */
using UnityEngine;

public class Spawner : MonoBehaviour 
{
	[System.Serializable]
	public class SpawnTypes
	{
		public SPAWNTYPES spawnName;
		public string spawnPrefix;
		public Texture texture;
	}
	
	public enum SPAWNTYPES
	{
		basicMover,
		Debris,
		Asteroid,
		Gate
	}
	
	public enum POSITIONTYPE
	{
		onSpawner,
		randomRange,
		randChoice
	}

	public SpawnTypes[] spawnEditorViews;
	public SPAWNTYPES spawnType;
	public string[] variantList;
	public POSITIONTYPE positionType;
	
	public float rangeLeft;
	public float rangeRight;
	
	//for debris spawn
	public float minAngle;
	public float maxAngle;
	
	private Transform[] choicePositions;
	
	public bool isEnemy = true;
	
	// Use this for initialization
	void Start () 
	{
		 // GetComponentsInChildren includes this object's own Transform, so the spawner itself is
		 // one of the choices.
		 choicePositions = GetComponentsInChildren<Transform>();
	}
	
	public void Create()
	{
		SpawnTypes _currSpawn = null;
		
		if (!isEnemy)
			return;
		
		foreach (SpawnTypes spawn in spawnEditorViews)
			if (spawn.spawnName == spawnType)
		{
			_currSpawn = spawn;
			break;
		}
		
		string variant = string.Empty;
		string fullSpawnName = string.Empty;
		
		if (variantList.Length == 1)
			variant = variantList[0];
		else
		{
			// Random.Range with ints excludes the maximum, so any variant up to the last can be
			// picked.
			int randVar = Random.Range(0, variantList.Length);
			variant = variantList[randVar];
		}
		
		if (_currSpawn != null)
			fullSpawnName = _currSpawn.spawnPrefix + variant;
		
		Transform target = transform;
		
		switch (positionType)
		{
			case POSITIONTYPE.onSpawner:
				break;
			case POSITIONTYPE.randomRange:
				
				// This moves the spawner itself, so the new position carries over to later calls.
				float randX = Random.Range(rangeLeft, rangeRight);
				target.position = new Vector3(randX, target.position.y, 1.95f);
				
				//set debris angles
				randX = Random.Range(minAngle, maxAngle);
				target.eulerAngles = new Vector3(target.eulerAngles.x, target.eulerAngles.y, randX);
				break;
			
			case POSITIONTYPE.randChoice:
				
				if (choicePositions != null)
				{
					if (choicePositions.Length == 1)
						target = choicePositions[0];
					else
					{
						int randPos = Random.Range(0, choicePositions.Length);
						target = choicePositions[randPos];
					}
				}
				break;
		}
		
		
		// For randChoice, this also sets the chosen child's depth.
		target.position = new Vector3(target.position.x, target.position.y, 1.95f);
		PathologicalGames.PoolManager.Pools["Enemies"].Spawn(fullSpawnName, target.position, target.rotation);
	}
}
