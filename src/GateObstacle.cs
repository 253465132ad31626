/*
 * Handles a gate obstacle that hits the player ship once per linked set and stops projectiles.
 * When the ship enters a hittable gate, HitShip runs and every gate in likeObstacles becomes
 * unhittable, so the set deals one hit. OnSpawned makes the gate hittable again.
 */
using UnityEngine;
using PathologicalGames;

public class GateObstacle : Obstacle
{
	public GateObstacle[] likeObstacles;

	// Use this for initialization
	public override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
	}
	
	public override void OnTriggerEnter (Collider other)
	{
		if(other.gameObject == GameManager.StarShipObject && isHittable)
		{
			HitShip();
			foreach(GateObstacle like in likeObstacles)
			{
				like.IsHittable = false;
			}
		}
		
		if(other.gameObject.tag == "UserWeapon" || other.gameObject.tag == "EnemyWeapon")
		{
			Projectile proj = other.GetComponent<Projectile>();
			if(proj != null)
			{
				if(proj.destroyOnHit)
				{
					GameManager.PlaySound("ProjectileImpactIndestructible");
					// The IsSpawned check means a projectile already back in the pool is not
					// despawned a second time.
					if(PoolManager.Pools["Projectiles"].IsSpawned(other.transform))
					{
						PoolManager.Pools["Projectiles"].Despawn(other.transform);
						//Spark
						CreateSpark();
					}
				}
			}
		}
	}
	
	private void CreateSpark()
	{
		
	}
	
	public override void OnSpawned ()
	{
		IsHittable = true;
	}
	
	public override void ForceDespawn ()
	{
		
	}
}
