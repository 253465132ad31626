/*
 * Spawns objectToFire from the "Projectiles" pool at this transform, optionally turned by a random
 * cone angle; a null objectToFire fires nothing.
 */
using UnityEngine;
using PathologicalGames;

public class FiringMechanism : MonoBehaviour {
	public GameObject objectToFire;

	public void Fire(float cof = 0f){
		if(objectToFire != null){
			Quaternion quat = transform.rotation;
			if(cof > 0f){
				float randRot = UnityEngine.Random.Range(cof * -1f, cof);
				quat = Quaternion.Euler(new Vector3(0f, 0f, randRot));
			}
			PoolManager.Pools["Projectiles"].Spawn(objectToFire.transform, transform.position, quat);
		}
	}
}
