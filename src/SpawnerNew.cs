/*
 * Spawns one pooled prefab for each Create call, at a position and rotation chosen by
 * positionType, then copies onto the spawned instance the sprite, collider and path-following
 * settings captured from this object. In the editor, RemoveSprite moves the object's own Obstacle,
 * HelperObject, sprite, collider, renderer and animation components into serialized fields, and
 * CreateSubObject builds a faint child preview from them. Awake rebuilds that preview in the
 * editor; in play mode it destroys the preview and disables the local components. At play, Create
 * runs from Start for objects present at level load, or is called from outside; it rolls
 * spawnChance and starts CreateDelay, which waits one frame before spawning. currentSpawnPoint is
 * shared state: other spawners read it through previousSpawners so they avoid a nearby x.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Obstacles/New Spawner")]
[ExecuteInEditMode]
public class SpawnerNew : MonoBehaviour {

	/// <summary>
	/// CreateDelay picks uniformly from these. The array must hold at least one entry, because an
	/// empty array makes index 0 out of range.
	/// </summary>
	public Transform[] prefabList;
	/// <summary>
	/// Key into PoolManager.Pools, so a pool with this name must exist when spawning.
	/// AssignDefaultPrefab sets it to "Enemies" for enemy prefabs.
	/// </summary>
	public string poolName;
	
	public bool isEnemy = true;

	public bool spawnChance = false;
	/// <summary>
	/// Upper bound for Random.value in Create. With 0.75, a roll of 0.8 skips the spawn and a roll
	/// of 0.5 goes ahead, so about three calls in four spawn.
	/// </summary>
	public float spawnChanceRate = 0.75f;

	/// <summary>
	/// When set, spawned instances go under this spawner's parent, which Awake caches. Awake clears
	/// the flag if there is no parent.
	/// </summary>
	public bool reparentToParent = false;
	private Transform parentTransform;

	/// <summary>
	/// Chooses the placement branch in CreateDelay. onSpawner keeps this position and only
	/// randomizes the z rotation.
	/// </summary>
	public enum POSITIONTYPE {onSpawner=0, randomRange, randChoice, abovePlayer};
	public POSITIONTYPE positionType;

	/// <summary>
	/// Bounds of the random x used by randomRange; float Random.Range includes both ends.
	/// </summary>
	public float rangeLeft = 0f;
	public float rangeRight = 0f;

	/// <summary>
	/// Bounds of the random z rotation in degrees, used by every position type. For randChoice,
	/// both zero means the spawn point's own rotation is used instead.
	/// </summary>
	public float minAngle = 0f;
	public float maxAngle = 0f;

	/// <summary>
	/// Read only by randChoice, and only when there are more spawn points than previous spawners.
	/// </summary>
	public bool avoidSamePointAsPrev = false;
	public SpawnerNew[] previousSpawners;
	/// <summary>
	/// Half-width of the x band excluded around each previous spawner's last point. With 10 and a
	/// previous x of 5, points with x strictly between -5 and 15 are dropped.
	/// </summary>
	public float previousVariance = 10f;
	
	public bool spawnAtClosestToPlayer = false;
	
	/// <summary>
	/// Position of the last spawn. It is written just before spawning, reset to zero in
	/// OnDespawned, and read by other spawners through previousSpawners.
	/// </summary>
	public Vector3 currentSpawnPoint = Vector3.zero;
	
	public SpawnManager spawnManager;
	
	public bool createOnTrigger = false;
	public SpawnTrigger creationTrigger = null;
	
	public BezierSplineComponent bezierSplineTarget = null;
	
	/// <summary>
	/// Set by RemoveSprite when a sprite was captured. It makes CreateSubObject build a preview
	/// sprite and makes CreateDelay overwrite the instance's sprite.
	/// </summary>
	public bool hasOverriddenSpriteData = false;
	public tk2dSpriteCollectionData spriteCollection;
	public enum SPRITETYPE {basic=0, clipped, tiled, sliced};
	public SPRITETYPE spriteType;
	public int spriteID;
	public int spriteSortingOrder;
	public Vector3 spriteScale;
	public Vector2 spriteDimensions;
	public tk2dBaseSprite.Anchor spriteAnchor;
	public Rect spriteClipRect;
	public bool spriteBorderOnly = false;
	/// <summary>
	/// Order is top, bottom, left, right, as filled in RemoveSprite and read back for sliced
	/// sprites.
	/// </summary>
	public float[] spriteBorders = new float[4]{0f, 0f, 0f, 0f};
	public Color spriteColor = Color.white;

	/// <summary>
	/// Awake sets this whenever a collider is still attached. Together with colliderType it gates
	/// the collider copy in CreateDelay.
	/// </summary>
	public bool hasCollider = false;
	public bool colliderIsTrigger = false;
	
	public enum COLLIDERTYPE {none=0, box, sphere, capsule};
	public COLLIDERTYPE colliderType = COLLIDERTYPE.none;

	public Vector3 colliderCenter;
	public float colliderRadius;
	public float colliderCapsuleHeight;
	public int colliderCapsuleDirection = 0;
	public Vector3 colliderBoxSize;

	/// <summary>
	/// A negative value takes the z from the ship's position at spawn time; zero or above is used
	/// directly as the world z.
	/// </summary>
	public float zPlaneOverride = -1f;

	private Transform _prefabTransform;
	
	private SpawnPoint[] _spawnPoints;
	
	private Obstacle _attachedObstacle = null; //intended to parent information for creation
	private HelperObject _attachedHelperObject = null; //intended to parent information for creation
	
	private Collider _attachedCollider = null;
	
	private BezierController _foundController = null;
	private BezierSplineComponent _spline = null;

	/// <summary>
	/// Serialized so the references recorded by RemoveSprite survive saving after the components
	/// themselves are destroyed.
	/// </summary>
	[SerializeField]
	private Obstacle _savedObstacle = null;
	[SerializeField]
	private HelperObject _savedHelperObject = null;
	
	[SerializeField]
	private bool _elementsStripped;
	[SerializeField]
	private GameObject _tempHelperObject;
	
	private void Awake ()
	{
		// Registers with the trigger, so spawning can be started from there and not only at level
		// load.
		if(createOnTrigger == true)
		{
			if(creationTrigger != null)
				creationTrigger.Assign(this);
		}
		
		// Cached once here. CreateDelay's randChoice branch and RemoveSprite rely on these
		// lookups, so components added later are not seen.
		_spawnPoints = this.GetComponentsInChildren<SpawnPoint>();
		_attachedObstacle = this.GetComponent<Obstacle>();
		_attachedHelperObject = this.GetComponent<HelperObject>();
		_attachedCollider = this.GetComponent<Collider>();
		
		_foundController = this.GetComponent<BezierController>();
		
		if(_attachedCollider != null)
			hasCollider = true;
		
		// At play time the spawner only places things: its own obstacle, helper and path
		// controller are disabled so they do not act, but their settings are still read when
		// spawning.
		if(Application.isPlaying == true)
		{
			if(_attachedObstacle != null)
				_attachedObstacle.enabled = false;
			if(_attachedHelperObject != null)
				_attachedHelperObject.enabled = false;
			
			if(reparentToParent == true)
			{
				if(this.transform.parent != null)
				{
					parentTransform = this.transform.parent.transform;
				}else{
					reparentToParent = false;
				}
			}
			
			// The preview child serves only the editor view and is removed before play.
			if(_tempHelperObject != null)
			{
				Destroy(_tempHelperObject);
				_tempHelperObject = null;
			}
			
			if(_foundController != null)
			{
				_foundController.enabled = false;	
			}
		}else{ //In the editor, rebuild the helper sub-object once base elements have been stripped
			if(_tempHelperObject == null && _elementsStripped == true)
			{
				CreateSubObject();
			}
		}
	}

	private void Start () {
		if(Application.isPlaying == true)
		{
			// Only objects present when the level loads spawn on their own. Spawners created later
			// need Create called on them.
			if(Time.timeSinceLevelLoad == 0f)
			{
				Create();
			}
		}
	}
	
	/// <summary>
	/// Builds the preview child at this position with identity local rotation. It adds a collider
	/// of the stored colliderType with the stored sizes (none adds nothing), then, if sprite data
	/// was captured, a sprite of the stored type. A HelperObject prefab must exist under a
	/// Resources folder.
	/// </summary>
	private void CreateSubObject()
	{
		_tempHelperObject = Instantiate(Resources.Load("HelperObject", typeof(GameObject)), this.transform.position, Quaternion.identity) as GameObject;
		_tempHelperObject.transform.parent = this.transform; 
		_tempHelperObject.transform.localRotation = Quaternion.identity;
		
		switch(colliderType)
		{
			case COLLIDERTYPE.capsule:
			CapsuleCollider _createdCollider = _tempHelperObject.AddComponent("CapsuleCollider") as CapsuleCollider;
			_createdCollider.center = colliderCenter;	
			_createdCollider.radius = colliderRadius;
			_createdCollider.height = colliderCapsuleHeight;
			_createdCollider.direction = colliderCapsuleDirection;
			break;
			case COLLIDERTYPE.sphere:
			SphereCollider _createdSphereCollider = _tempHelperObject.AddComponent("SphereCollider") as SphereCollider;
			_createdSphereCollider.center = colliderCenter;
			_createdSphereCollider.radius = colliderRadius;
			break;
			case COLLIDERTYPE.box:
			BoxCollider _createdBoxCollider = _tempHelperObject.AddComponent("BoxCollider") as BoxCollider;
			_createdBoxCollider.center = colliderCenter;
			_createdBoxCollider.size = colliderBoxSize;
			break;
		}
		
		if(hasOverriddenSpriteData == true)
		{
			switch(spriteType)
			{
				case SPRITETYPE.basic:
				tk2dSprite _createdSprite = _tempHelperObject.AddComponent("tk2dSprite") as tk2dSprite;
				_createdSprite.Collection = spriteCollection;
				_createdSprite.spriteId = spriteID;
				_createdSprite.SortingOrder = spriteSortingOrder;
				_createdSprite.scale = spriteScale;
				// Preview sprites are white with 40% of the stored alpha, so an alpha of 1 shows
				// at 0.4.
				_createdSprite.color = new Color(1f, 1f, 1f, spriteColor.a * 0.4f);
				break;
				case SPRITETYPE.clipped:
				tk2dClippedSprite _createdClippedSprite = _tempHelperObject.AddComponent("tk2dClippedSprite") as tk2dClippedSprite;
				_createdClippedSprite.Collection = spriteCollection;
				_createdClippedSprite.spriteId = spriteID;
				_createdClippedSprite.SortingOrder = spriteSortingOrder;
				_createdClippedSprite.scale = spriteScale;
				_createdClippedSprite.ClipRect = spriteClipRect;
				_createdClippedSprite.color = new Color(1f, 1f, 1f, spriteColor.a * 0.4f);
				break;
				case SPRITETYPE.sliced:
				tk2dSlicedSprite _createdSlicedSprite = _tempHelperObject.AddComponent("tk2dSlicedSprite") as tk2dSlicedSprite;
				_createdSlicedSprite.Collection = spriteCollection;
				_createdSlicedSprite.spriteId = spriteID;
				_createdSlicedSprite.SortingOrder = spriteSortingOrder;
				_createdSlicedSprite.scale = spriteScale;
				_createdSlicedSprite.BorderOnly = spriteBorderOnly;
				_createdSlicedSprite.dimensions = spriteDimensions;
				_createdSlicedSprite.borderTop = spriteBorders[0];
				_createdSlicedSprite.borderBottom = spriteBorders[1];
				_createdSlicedSprite.borderLeft = spriteBorders[2];
				_createdSlicedSprite.borderRight = spriteBorders[3];
				_createdSlicedSprite.anchor = spriteAnchor;
				_createdSlicedSprite.color = new Color(1f, 1f, 1f, spriteColor.a * 0.4f);
				break;
				case SPRITETYPE.tiled:
				tk2dTiledSprite _createdTiledSprite = _tempHelperObject.AddComponent("tk2dTiledSprite") as tk2dTiledSprite;
				_createdTiledSprite.Collection = spriteCollection;
				_createdTiledSprite.spriteId = spriteID;
				_createdTiledSprite.SortingOrder = spriteSortingOrder;
				_createdTiledSprite.scale = spriteScale;
				_createdTiledSprite.dimensions = spriteDimensions;
				_createdTiledSprite.anchor = spriteAnchor;
				_createdTiledSprite.color = new Color(1f, 1f, 1f, spriteColor.a * 0.4f);
				break;
			}
		}
	}
	
	public void Create()
	{
		if(spawnChance == true)
		{
			// Random.value lies in [0, 1] and only a roll above the rate cancels, so a rate of 1
			// always spawns.
			float randChance = Random.value;
			if(randChance > spawnChanceRate)
			{
				return;
			}
		}
		
		// The spawn itself runs in CreateDelay, and StopAllCoroutines in OnDespawned can cancel it
		// before it runs.
		StartCoroutine(CreateDelay());
	}
	
	private IEnumerator CreateDelay()
	{
		// Waits one frame, so the instance appears on the frame after Create.
		yield return null;
		
		//find the object to instantiate
		_prefabTransform = prefabList[Random.Range(0, prefabList.Length)];
		
		//Find location to place it
		Vector3 _assignedPosition = this.transform.position;
		
		// Starts from the spawner's own rotation. Each branch below replaces only the z angle,
		// unless the spawn point supplies a full rotation.
		Quaternion _assignedEuler = Quaternion.identity;
		_assignedEuler.eulerAngles = this.transform.eulerAngles;
		
		switch(positionType)
		{
			case POSITIONTYPE.onSpawner:
			
			float _randA = Random.Range(minAngle, maxAngle);
			
			//modify rotation
			_assignedEuler.eulerAngles = new Vector3(_assignedEuler.eulerAngles.x, _assignedEuler.eulerAngles.y, _randA);
			
			break;
			case POSITIONTYPE.randomRange:
			
			float _randP = Random.Range(rangeLeft, rangeRight);
			// The z of 1.95 set here is replaced by the z-plane step after the switch.
			_assignedPosition = new Vector3(_randP, _assignedPosition.y, 1.95f);
			
			_randP = Random.Range(minAngle, maxAngle);
			//modify rotation
			_assignedEuler.eulerAngles = new Vector3(_assignedEuler.eulerAngles.x, _assignedEuler.eulerAngles.y, _randP);
			
			break;
			
			case POSITIONTYPE.abovePlayer:
			
			float _randAbove = Random.Range(minAngle, maxAngle);
			//modify rotation
			_assignedEuler.eulerAngles = new Vector3(_assignedEuler.eulerAngles.x, _assignedEuler.eulerAngles.y, _randAbove);
			
			// Follows the ship's x at spawn time and keeps the spawner's own y and z.
			_assignedPosition = new Vector3(GameManager.StarShipPosition.x, _assignedPosition.y, _assignedPosition.z);
			
			break;
			
			case POSITIONTYPE.randChoice:
			
			if(_spawnPoints != null && _spawnPoints.Length > 0)
			{
				// A working copy, so points can be dropped without changing the cached array.
				List<SpawnPoint> tempSpawnList = new List<SpawnPoint>();
				foreach(SpawnPoint _sp in _spawnPoints)
				{
					tempSpawnList.Add(_sp);
				}
				
				// Integer Random.Range excludes the upper bound, giving an index from 0 to Count -
				// 1.
				int r = Random.Range(0, tempSpawnList.Count);
				
				// previousSpawners is read here, so it must not be null when avoidSamePointAsPrev
				// is set.
				if(avoidSamePointAsPrev == true && previousSpawners.Length > 0 && _spawnPoints.Length > previousSpawners.Length)
				{
					List<SpawnPoint> removeList = new List<SpawnPoint>();
					
					foreach(SpawnerNew ps in previousSpawners)
					{
						foreach(SpawnPoint ts in tempSpawnList)
						{
							// The comparisons are strict, so a point exactly previousVariance away
							// is kept. A point near several previous spawners is listed more than
							// once; later Remove calls on it find nothing.
							if(ts.transform.position.x < ps.currentSpawnPoint.x + previousVariance 
							   && ts.transform.position.x > ps.currentSpawnPoint.x - previousVariance)
							{
								removeList.Add(ts);
							}
						}
					}
					
					if(removeList.Count > 0)
					{
						foreach(SpawnPoint rl in removeList)
						{
							tempSpawnList.Remove(rl);
						}
						
						// With every point too close, any point may be taken.
						if(tempSpawnList.Count == 0)
							tempSpawnList.AddRange(_spawnPoints);
						
						// Re-rolled only when something was removed, because the old index may now
						// be out of range or point to another entry.
						r = Random.Range(0, tempSpawnList.Count);
					}
				}
				
				SpawnPoint _selectedSpawnPoint = tempSpawnList[r];
				
				// Replaces the random pick with the point nearest the ship, chosen from the points
				// left after removal; on a tie the earliest point wins.
				if(spawnAtClosestToPlayer == true)
				{
					SpawnPoint _closestSelection = null;
					
					float _closestLength = -1f;
					
					Vector3 _offsetA = Vector3.zero;
					
					foreach(SpawnPoint tempPoint in tempSpawnList)
					{
						if(_closestSelection == null)
						{
							_closestSelection = tempPoint;
							_offsetA = GameManager.StarShipPosition - tempPoint.transform.position;
							// Squared distances keep the same order as true distances without a
							// square root.
							_closestLength = (_offsetA.sqrMagnitude);
						}else{
							_offsetA = GameManager.StarShipPosition - tempPoint.transform.position;
							
							float _tempLength = (_offsetA.sqrMagnitude);
							
							if(_tempLength < _closestLength)
							{
								_closestLength = _tempLength;
								_closestSelection = tempPoint;
							}
						}
					}
					
					_selectedSpawnPoint = _closestSelection;
				}
				
				_assignedPosition = _selectedSpawnPoint.transform.position;
				
				// Rotation priority: the point's override first, then the point's transform
				// rotation when both angle bounds are zero, else a random z on the spawner's x and
				// y.
				if(_selectedSpawnPoint.overrideRotation == true)
				{
					_assignedEuler.eulerAngles = _selectedSpawnPoint.newRotation;
				}else{
					if(minAngle == 0 && maxAngle == 0)
					{
						_assignedEuler.eulerAngles = _selectedSpawnPoint.transform.eulerAngles;
					}else{
						float _randAngle = Random.Range(minAngle, maxAngle);
						_assignedEuler.eulerAngles = new Vector3(_assignedEuler.eulerAngles.x, _assignedEuler.eulerAngles.y, _randAngle);
					}
				}
			}
			
			break;
		}
		
		// Example: with the default -1 and the ship at z 0, every position type ends at z 0; with
		// 2 it ends at z 2.
		if(zPlaneOverride < 0)
		{
			_assignedPosition = new Vector3(_assignedPosition.x, _assignedPosition.y, GameManager.StarShipPosition.z);
		}else{
			_assignedPosition = new Vector3(_assignedPosition.x, _assignedPosition.y, zPlaneOverride);
		}
			
		// Recorded before spawning, so spawners listing this one in previousSpawners see the new
		// point.
		currentSpawnPoint = _assignedPosition;
		
		//create in world, pooled
		Transform _instance = PathologicalGames.PoolManager.Pools[poolName].Spawn(_prefabTransform, _assignedPosition, _assignedEuler);
		
		// parentTransform is cached only in Awake.
		if(reparentToParent == true)
			_instance.parent = parentTransform;

		//Attempt to reattach obstacle script
		if(spawnManager != null)
		{
			// Registers the spawned obstacle with the manager, then calls its Trigger.
			Obstacle foundObs = _instance.GetComponent<Obstacle>();
			if(foundObs != null)
			{
				spawnManager.obstacleList.Add(foundObs);
				spawnManager.Trigger();
			}
		}

		if(_attachedObstacle != null)
		{
			//run to assign this "native" object's information to the newly instantiated one
			Obstacle _instanceObstacle = _instance.GetComponent<Obstacle>();
			if(_instanceObstacle != null && _savedObstacle != null) //assign information
			{
				_instanceObstacle = _savedObstacle;
			}
		}
		
		if(_attachedHelperObject != null )
		{
			HelperObject _instanceHelper = _instance.GetComponent<HelperObject>();
			if(_instanceHelper != null && _savedHelperObject != null)
			{
				_instanceHelper = _savedHelperObject;
			}
		}
		
		// Copies the captured sprite settings. The subtype fields are written only for the
		// recorded type and assume the instance's sprite is of that type.
		if(hasOverriddenSpriteData == true)
		{
			//Find sprite (and derivatives)
			tk2dBaseSprite _instanceSprite = _instance.GetComponent<tk2dBaseSprite>();
			if(_instanceSprite != null)
			{
				_instanceSprite.Collection = spriteCollection;
				_instanceSprite.spriteId = spriteID;
				_instanceSprite.SortingOrder = spriteSortingOrder;
				_instanceSprite.scale = spriteScale;
				_instanceSprite.color = spriteColor;
				
				if(spriteType == SPRITETYPE.clipped)
				{
					tk2dClippedSprite _tempClipSprite = _instanceSprite as tk2dClippedSprite;
					_tempClipSprite.ClipRect = spriteClipRect;
				}else if(spriteType == SPRITETYPE.sliced)
				{
					tk2dSlicedSprite _tempSliceSprite = _instanceSprite as tk2dSlicedSprite;
					_tempSliceSprite.BorderOnly = spriteBorderOnly;
					_tempSliceSprite.dimensions = spriteDimensions;
					_tempSliceSprite.borderTop = spriteBorders[0];
					_tempSliceSprite.borderBottom = spriteBorders[1];
					_tempSliceSprite.borderLeft = spriteBorders[2];
					_tempSliceSprite.borderRight = spriteBorders[3];
					_tempSliceSprite.anchor = spriteAnchor;
				}else if(spriteType == SPRITETYPE.tiled)
				{
					tk2dTiledSprite _tempTileSprite = _instanceSprite as tk2dTiledSprite;
					_tempTileSprite.dimensions = spriteDimensions;
					_tempTileSprite.anchor = spriteAnchor;
				}
			}
		}
		
		//Find Collider on _instance, set according to overriden collider
		if(hasCollider == true && colliderType != COLLIDERTYPE.none)
		{
			Collider _instanceCollider = _instance.GetComponent<Collider>();
			_instanceCollider.isTrigger = colliderIsTrigger;
			
			// The actual type of the instance's collider decides which fields are copied, not
			// colliderType.
			if(_instanceCollider.GetType() == typeof(BoxCollider))
			{
				BoxCollider _instanceBoxCollider = _instance.GetComponent<BoxCollider>();
				_instanceBoxCollider.center = colliderCenter;
				_instanceBoxCollider.size = colliderBoxSize;
			}else if(_instanceCollider.GetType() == typeof(SphereCollider))
			{
				SphereCollider _instanceSphereCollider = _instance.GetComponent<SphereCollider>();
				_instanceSphereCollider.center = colliderCenter;
				_instanceSphereCollider.radius = colliderRadius;
			}else if(_instanceCollider.GetType() == typeof(CapsuleCollider))
			{
				CapsuleCollider _instanceCapsuleCollider = _instance.GetComponent<CapsuleCollider>();
				_instanceCapsuleCollider.center = colliderCenter;
				_instanceCapsuleCollider.radius = colliderRadius;
				_instanceCapsuleCollider.height = colliderCapsuleHeight;
				_instanceCapsuleCollider.direction = colliderCapsuleDirection;
			}
		}
		
		// The spawner's own controller, disabled in Awake, acts as a template: a new controller is
		// added to the instance with its settings and spline. Otherwise an explicit target spline
		// goes to a controller the prefab already has.
		if(_foundController != null)
		{
			BezierController _instanceController = _instance.gameObject.AddComponent("BezierController") as BezierController;
			_instanceController.maintainVertSpeed = _foundController.maintainVertSpeed;
			_instanceController.matchStarshipSpeed = _foundController.matchStarshipSpeed;
			_instanceController.percentOfStarshipSpeed = _foundController.percentOfStarshipSpeed;
			_instanceController.overrideSpeed = _foundController.overrideSpeed;
			_instanceController.handoffMovementWhenComplete = _foundController.handoffMovementWhenComplete;
			_instanceController.movementHandoffClass = _foundController.movementHandoffClass;
			_instanceController.speedChanges = _foundController.speedChanges;
			
			// Setup is called only after every field has been copied.
			_instanceController.Setup(_foundController.spline);
			
		}else if(bezierSplineTarget != null)
		{
			BezierController _instanceController = _instance.GetComponent<BezierController>();
			if(_instanceController != null)
			{
				_instanceController.Setup(bezierSplineTarget);
			}
		}
	}
	
	void OnDrawGizmos ()
	{
		
	}
	
	/// <summary>
	/// Pool despawn callback. It cancels a pending CreateDelay and clears the point that other
	/// spawners read.
	/// </summary>
	void OnDespawned ()
	{
		StopAllCoroutines();
		
		_foundController = null;
		currentSpawnPoint = Vector3.zero;
	}

	/// <summary>
	/// Fills prefabList only when it is null, so an existing list, even an empty one, is kept. The
	/// first five letters are compared case-insensitively: "EnemyDrone" gives "enemy" and selects
	/// the Enemies pool, while other names leave poolName unchanged.
	/// </summary>
	public void AssignDefaultPrefab(GameObject prefab)
	{
		if(prefab != null)
		{
			if(prefabList == null)
			{
				prefabList = new Transform[1];
				prefabList[0] = prefab.transform;
			}
			
			string prefabType = prefab.name.Length >= 5 ? prefab.name.Substring(0, 5).ToLower() : prefab.name.ToLower();
			if(prefabType == "enemy")
			{
				poolName = "Enemies";
			}
		}
	}

	/// <summary>
	/// Editor step that moves the object's look and collision into fields. Each component's data or
	/// reference is stored, then hideFlags are set and DestroyImmediate removes it. It relies on
	/// the references Awake cached.
	/// </summary>
	public void RemoveSprite ()
	{
		//Store Obstacle locally to restore in-game & Remove it so it doesn't mess up
		if(_attachedObstacle != null)
		{
			_savedObstacle = _attachedObstacle;
			_attachedObstacle.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_attachedObstacle);	
		}
		
		//Store HelperObject (subclass of Obstacle) locally to restore in-game & Remove it so it doesn't mess up
		if(_attachedHelperObject != null)
		{
			_savedHelperObject = _attachedHelperObject;
			_attachedHelperObject.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_attachedHelperObject);	
		}
		
		//Store sprite info to reassign in-game (and derivatives), and destroy the sprite component
		tk2dBaseSprite _foundSprite = this.GetComponent<tk2dBaseSprite>();
		if(_foundSprite != null)
		{
			hasOverriddenSpriteData = true;
			
			spriteCollection = _foundSprite.Collection;
			spriteID = _foundSprite.spriteId;
			spriteSortingOrder = _foundSprite.SortingOrder;
			spriteScale = _foundSprite.scale;
			spriteColor = _foundSprite.color;
			
			//child types
			if(_foundSprite.GetType() == typeof(tk2dSlicedSprite))
			{
				spriteType = SPRITETYPE.sliced;
				
				tk2dSlicedSprite _foundSlicedSprite = _foundSprite as tk2dSlicedSprite;
				
				spriteBorderOnly = _foundSlicedSprite.BorderOnly;
				spriteBorders[0] = _foundSlicedSprite.borderTop;
				spriteBorders[1] = _foundSlicedSprite.borderBottom;
				spriteBorders[2] = _foundSlicedSprite.borderLeft;
				spriteBorders[3] = _foundSlicedSprite.borderRight;
				
				spriteDimensions = _foundSlicedSprite.dimensions;
				spriteAnchor = _foundSlicedSprite.anchor;
			}else if(_foundSprite.GetType() == typeof(tk2dTiledSprite))
			{
				spriteType = SPRITETYPE.tiled;
				
				tk2dTiledSprite _foundTiledSprite = _foundSprite as tk2dTiledSprite;
				
				spriteDimensions = _foundTiledSprite.dimensions;
				spriteAnchor = _foundTiledSprite.anchor;
			}else if(_foundSprite.GetType() == typeof(tk2dClippedSprite))
			{
				spriteType = SPRITETYPE.clipped;
				
				tk2dClippedSprite _foundClippedSprite = _foundSprite as tk2dClippedSprite;
				
				spriteClipRect = _foundClippedSprite.ClipRect;
			}//else - tk2dSprite type
			
			_foundSprite.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_foundSprite);
		}
		
		//Store new object creation settings for collider
		if(_attachedCollider != null)
		{
			colliderIsTrigger = _attachedCollider.isTrigger;
			
			// Also exact type checks, so a collider of any other type only records isTrigger
			// before it is destroyed.
			if(_attachedCollider.GetType() == typeof(BoxCollider))
			{
				colliderType = COLLIDERTYPE.box;
				
				BoxCollider _foundBoxCollider = this.GetComponent<BoxCollider>();
				colliderCenter = _foundBoxCollider.center;
				colliderBoxSize = _foundBoxCollider.size;
			}else if(_attachedCollider.GetType() == typeof(SphereCollider))
			{
				colliderType = COLLIDERTYPE.sphere;
				
				SphereCollider _foundSphereCollider = this.GetComponent<SphereCollider>();
				colliderCenter = _foundSphereCollider.center;
				colliderRadius = _foundSphereCollider.radius;
			}else if(_attachedCollider.GetType() == typeof(CapsuleCollider))
			{
				colliderType = COLLIDERTYPE.capsule;
				
				CapsuleCollider _foundCapsuleCollider = this.GetComponent<CapsuleCollider>();
				colliderCenter = _foundCapsuleCollider.center;
				colliderRadius = _foundCapsuleCollider.radius;
				colliderCapsuleHeight = _foundCapsuleCollider.height;
				colliderCapsuleDirection = _foundCapsuleCollider.direction;
			}
			
			_attachedCollider.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_attachedCollider);
		}
		
		//Create a sub-child once sprite & collider are stored
		if(_tempHelperObject == null)
		{
			// Runs after the capture because CreateSubObject reads the fields just stored. With no
			// sprite and no collider, nothing is built.
			if(hasOverriddenSpriteData == true || colliderType != COLLIDERTYPE.none)
			{
				CreateSubObject();
			}
		}
		
		MeshRenderer _foundRenderer = this.GetComponent<MeshRenderer>();
		if(_foundRenderer != null)
		{
			_foundRenderer.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_foundRenderer);
		}
		
		MeshFilter _foundFilter = this.GetComponent<MeshFilter>();
		if(_foundFilter != null)
		{
			_foundFilter.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_foundFilter);
		}
		
		Animation _foundAnimation = this.GetComponent<Animation>();
		if(_foundAnimation != null)
		{
			_foundAnimation.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
			DestroyImmediate(_foundAnimation);
		}
		
		// Lets Awake rebuild the preview when the object is loaded in the editor again.
		_elementsStripped = true;
	}
}
