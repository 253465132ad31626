/*
 * A trigger on the starting chunk. Until the starship enters, CheckForMusicChange pings the music
 * manager every 3 seconds; it is started by name so OnTriggerEnter can stop it by name. On entry,
 * the trigger waits one frame and then takes one of two paths, chosen by
 * GameManager.SectorSkipActive or, in debug mode, by debugWarp. It either requests the next chunk
 * at the parent chunk's top, or warps the starship to a sector start time while spawning pooled
 * warp bars. OnSpawned restarts the pinging when the pool reuses the trigger, and OnDespawned
 * stops every coroutine.
 */
using UnityEngine;
using System.Collections;

public class InitialNewChunkTrigger : NewChunkTrigger
{
	#region Public Variables
	public Transform barObject;
	public ChunkTop initialChunkTop;
	#endregion
	
	#region Private Variables
	private float distToChunkTop;
	#endregion
	
	#region Debug
	public bool debugMode;
	public int debugWarp;
	#endregion


	#region Sectors
	public float sectorTwoStartTime = 20000f;
	public float sectorThreeStartTime = 40000f;
	#endregion
	
	#region Warp Settings
	public float toWarpTime = 0.5f;
	public float warpTime = 3.0f;
	public float fromWarpTime = 1.0f;
	public float minBarTime = 0.03f;
	public float maxBarTime = 0.1f;
	#endregion
	
	protected override void Start()
	{
		StartCoroutine("CheckForMusicChange");
		base.Start();
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		// Accepts the starship itself or one of its direct children, except children tagged
		// UserWeapon or named PlayerCollisionTrigger.
		if(other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
		{
			StartCoroutine(InitialWaitFrame());
			StopCoroutine("CheckForMusicChange");
		}
	}
	
	void OnSpawned()
	{
		StartCoroutine("CheckForMusicChange");
	}
	
	private IEnumerator CheckForMusicChange()
	{
		while(true)
		{
			yield return new WaitForSeconds(3.0f);
			GameManager.MusicManagerRef.PingMusic();
		}
	}
	
	private IEnumerator InitialWaitFrame()
	{
		yield return null;
		
		// Measured after the one-frame wait and passed to Warp as the distance from the ship to
		// the initial chunk top.
		distToChunkTop = initialChunkTop.transform.position.y - GameManager.StarShipHeight;
		
		// debugWarp takes over only when it is 1 or 2; otherwise debug mode follows the normal
		// path. A SectorSkipActive above 2 does nothing.
		if(!debugMode || (debugWarp != 1 && debugWarp != 2))
		{
			if(GameManager.SectorSkipActive <= 0)
			{
				GameManager.LevelManagerRef.RequestNewChunk(new Vector3(0f, parentChunk.ChunkTopY, 0f));
			}
			else if(GameManager.SectorSkipActive == 1)
			{
				GameManager.StarShip.Warp(sectorTwoStartTime, toWarpTime, warpTime, fromWarpTime, distToChunkTop);
				StartCoroutine(SpawnWarpLines());
			}
			else if(GameManager.SectorSkipActive == 2)
			{
				GameManager.StarShip.Warp(sectorThreeStartTime, toWarpTime, warpTime, fromWarpTime, distToChunkTop);
				StartCoroutine(SpawnWarpLines());
			}
		}
		//if debugging
		else
		{
			if(debugWarp == 1)
			{
				GameManager.StarShip.Warp(sectorTwoStartTime, toWarpTime, warpTime, fromWarpTime, distToChunkTop);
				StartCoroutine(SpawnWarpLines());
			}
			else if(debugWarp == 2)
			{
				GameManager.StarShip.Warp(sectorThreeStartTime, toWarpTime, warpTime, fromWarpTime, distToChunkTop);
				StartCoroutine(SpawnWarpLines());
			}
		}
	}
	
	
	private IEnumerator SpawnWarpLines()
	{
		// fromWarpTime is not counted. With the defaults, 0.5 + 3.0 = 3.5 seconds at 0.03 to 0.1
		// seconds per bar spawns roughly 35 to 117 bars.
		float totalTime = toWarpTime + warpTime;
		float time = 0f;
		
		while(time < totalTime)
		{
			float r = Random.Range(minBarTime, maxBarTime);
			time += r;
			SpawnBar();
			yield return new WaitForSeconds(r);
			
		}
	}
	
	private void SpawnBar()
	{
		float randomX = Random.Range(GameManager.RealBoundsOrigin.x, GameManager.RealBoundsTopRight.x);
		PathologicalGames.PoolManager.Pools["Ambient"].Spawn(barObject, new Vector3(randomX, 0f, 0f), Quaternion.identity);
	}
	
	private void OnDespawned()
	{
		StopAllCoroutines();
	}
}
