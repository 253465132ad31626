/*
 * Obstacle block that counts hits from pizza projectiles and from the ship, swaps to damage
 * sprites, and is removed after its last hit. Pooled blocks are despawned to the Enemies pool;
 * unpooled ones are hidden and marked destroyed, and OnSpawned restores hits, sprite and
 * renderers. Every counted hit, indestructible or not, cancels the flawless run when a
 * DeliveryTracker is found under GameManager.ChunkPool.
 */
using UnityEngine;
using PathologicalGames;

public class PizzaBlock : HelperObject
{
    #region Definitions

    [System.Serializable]
    public class altSprite
    {
        public string spriteName;
        public int numRequired;
    }

    #endregion

    #region Members

    #region Public

    public int hitsRequired = 1;
    /// <summary>
    /// Chooses between pool despawn and hiding on the final hit; child renderers are collected only
    /// when this is false.
    /// </summary>
    public bool inAPool = true;
    /// <summary>
    /// Indestructible blocks still cancel the flawless run but never lose hits.
    /// </summary>
    public bool indestructible;
    public altSprite[] alternateSprites;
    public Transform effectOnDestroy;

    #endregion

    #region Private

    private int _remainingHitsRequired;
    private tk2dSprite _sprite;
    private int _undamagedSpriteId;
    private bool isDestroyed = false;
    private Renderer[] childRenderers;
    private DeliveryTracker _deliveryTracker;

    #endregion

    #endregion

    #region MonoBehaviour Functions

    void Awake()
    {
        _sprite = GetComponent<tk2dSprite>();
        // The undamaged sprite id is stored so OnSpawned can restore it.
        if (_sprite != null)
            _undamagedSpriteId = _sprite.spriteId;

        // GetComponentsInChildren includes this object's own renderer.
        if (!inAPool)
            childRenderers = GetComponentsInChildren<Renderer>();
    }

    // Use this for initialization
    void Start()
    {
	    // Destructible blocks need at least one hit, so 0 or less becomes 1.
	    if(hitsRequired < 1 && !indestructible)
        {
            hitsRequired = 1;
        }

        _remainingHitsRequired = hitsRequired;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (!isDestroyed)
        {
            // Pizza shots count as a hit, other weapon shots are absorbed without damage, and
            // touching the ship also counts.
            if(other.tag == "Pizza")
            {
                PoolManager.Pools["Projectiles"].Despawn(other.transform);
                HitActions();
            }
            else if (other.tag == "UserWeapon" || other.tag == "EnemyWeapon")
            {
                PoolManager.Pools["Projectiles"].Despawn(other.transform);
            }
            else if (other.gameObject == GameManager.StarShipObject)
            {
                HitActions();
            }
        }
    }
    #endregion

    #region Private Functions

    private void HitActions()
    {
        if(FindDeliveryTracker())
        {
            _deliveryTracker.CancelFlawless();
        }

        if (!indestructible)
        {
            // Example: hitsRequired 3 with alternates for 2 and 1: the first hit leaves 2 and
            // shows that sprite, the second leaves 1, the third removes the block.
            if (_remainingHitsRequired > 1)
            {
                _remainingHitsRequired--;

                if (alternateSprites != null)
                {
                    for (int i = 0; i < alternateSprites.Length; ++i)
                    {
                        if (alternateSprites[i].numRequired == _remainingHitsRequired)
                        {
                            _sprite.spriteId = _sprite.GetSpriteIdByName(alternateSprites[i].spriteName);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (inAPool)
                {
                    PoolManager.Pools["Enemies"].Despawn(transform);
                }
                else
                {
                    // isDestroyed makes later triggers ignored until OnSpawned or OnDespawned
                    // clears it.
                    isDestroyed = true;
                    GetComponent<Renderer>().enabled = false;
                    if (childRenderers != null)
                    {
                        for (int i = 0; i < childRenderers.Length; ++i)
                        {
                            childRenderers[i].enabled = false;
                        }
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Searches only while nothing is cached, so a missing tracker is looked up again on every hit.
    /// </summary>
    private bool FindDeliveryTracker()
    {
        if(_deliveryTracker == null)
        {
            _deliveryTracker = GameManager.ChunkPool.GetComponentInChildren<DeliveryTracker>();
        }

        if (_deliveryTracker != null)
            return true;

        return false;
    }

    void OnSpawned()
    {
        if(GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = true;
        }

        isDestroyed = false;
        // A reused block takes its full hits again, on its undamaged sprite.
        _remainingHitsRequired = hitsRequired;
        if (_sprite != null)
            _sprite.spriteId = _undamagedSpriteId;

        // Child renderers exist only for unpooled blocks, so only those are re-enabled.
        if(!inAPool && childRenderers != null)
        {
            for(int i = 0; i < childRenderers.Length; ++i)
            {
                childRenderers[i].enabled = true;
            }
        }
    }

    void OnDespawned()
    {
        isDestroyed = false;
    }
    #endregion
}
