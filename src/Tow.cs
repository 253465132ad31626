using PathologicalGames;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves a spawner to a side spawn point chosen by the obstacle's move direction and fires it once
/// each time this object is spawned.
/// </summary>
public class Tow : MonoBehaviour
{
    public Transform spawnPointLeft;

    public Transform spawnPointRight;

    public SpawnerNew spawner;

    private BasicShipObstacle _obstacle;

    private Vector3 _selectedSpawnPos;

    public Tow() : base()
    {
    }

    private void Awake()
    {
        this._obstacle = base.GetComponent<BasicShipObstacle>();
    }

    private void OnDespawned()
    {
        base.StopAllCoroutines();
    }

    private void OnSpawned()
    {
        if (base.gameObject.activeSelf)
        {
            // Coroutines cannot start on an inactive object, so the spawn is skipped when the
            // pooled object arrives disabled.
            base.StartCoroutine(this.SpawnDelayAct());
        }
    }

    private void Start()
    {
        // Objects placed in the scene at load are never spawned through the pool, so OnSpawned is
        // called by hand only on the first frame.
        if (Time.time == 0f)
        {
            this.OnSpawned();
        }
    }

    private IEnumerator SpawnDelayAct()
    {
        // Waits a frame so the obstacle's moveDirection is set before it is read.
        yield return 1;
        // Moving left uses the right spawn point and moving right the left one; any other
        // direction keeps the spawner where it is.
        if (this._obstacle.moveDirection != BasicShipObstacle.MOVEDIR.left)
        {
            if (this._obstacle.moveDirection != BasicShipObstacle.MOVEDIR.right)
            {
                this._selectedSpawnPos = this.spawner.transform.position;
            }
            else
            {
                this._selectedSpawnPos = this.spawnPointLeft.position;
            }
        }
        else
        {
            this._selectedSpawnPos = this.spawnPointRight.position;
        }
        // The crate is made at the trailing point chosen above.
        this.spawner.transform.position = this._selectedSpawnPos;
        this.spawner.Create();
        yield break;
    }
}
