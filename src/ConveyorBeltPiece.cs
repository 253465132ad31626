/*
 * One segment of a conveyor belt, linked to the piece behind it through previousPiece, with
 * isFirst and isLast marking the two ends. After the belt has been seen, the last piece waits
 * until it leaves the screen. It then moves past the current first piece, becomes first, and hands
 * isLast to its predecessor, so a few pieces form an endless belt. The first spawn saves these
 * links, and later spawns restore them when the conveyor resets positions.
 */
using UnityEngine;
using System.Collections;

public class ConveyorBeltPiece : MonoBehaviour {
	public Conveyor conveyor;
	public Transform attachPoint;
	public float flipXRate = 0.5f;
	public bool flipX;
	public float backtrackRange = 2.0f;
	public ConveyorBeltPiece previousPiece;
	public bool isFirst;
	public bool isLast;
	
	private bool _hasBeenVisible;
	private tk2dBaseSprite _sprite;
	private float _width;
	private float _attachPoint;
	
	//for pooling savings
	private ConveyorBeltPiece _savedPrevious;
	private bool _savedIsFirst;
	private bool _savedIsLast;
	private bool _hasSaved;

	void Start () {
		_sprite = GetComponent<tk2dBaseSprite>();
		if (_sprite == null) {
			enabled = false;
			return;
		}
		
		Bounds bounds = _sprite.GetBounds();
		// extents is half the sprite width, so a relocated piece sits one full width beyond the
		// old first piece.
		_width = bounds.extents.x;

		if (Time.time == 0) 
			OnSpawned();
	}
	
	void Update () {
		if (!conveyor.HasBeenVisible) return;
		
		if (!_hasBeenVisible) {
			if (renderer.isVisible) {
				_hasBeenVisible = true;
			}
		}
		else {
			// Only the last piece recycles, and only after it has been visible once and then left
			// the screen.
			if (isLast && !renderer.isVisible) {
				FlipActions();
			}
		}
	}
	
	void OnSpawned() {
		if (renderer.isVisible)
			_hasBeenVisible = true;
		else
			_hasBeenVisible = false;


		if (!_hasSaved) {
			_savedPrevious = previousPiece;
			_savedIsFirst = isFirst;
			_savedIsLast = isLast;
			_hasSaved = true;
		}
		else if (conveyor.resetPosOnSpawn) {
			previousPiece = _savedPrevious;
			isFirst = _savedIsFirst;
			isLast = _savedIsLast;
		}
	}
	
	IEnumerator FlipY() {
		
		while (true) {
			yield return new WaitForSeconds(flipXRate);
			if (!_sprite.FlipX) {
				_sprite.FlipX = true;
				transform.position = new Vector3(transform.position.x - backtrackRange, transform.position.y, transform.position.z);
			}
			else {
				_sprite.FlipX = false;
			}
		}
	}
	
	void OnDespawned() {
		StopAllCoroutines();
	}
	
	private void FlipActions() {
		isLast = false;					//self's no longer last
		previousPiece.isLast = true;	//assigns soon-to-be-moved piece as last
		previousPiece = null;
		
		foreach (ConveyorBeltPiece PIECE in conveyor.allPieces) {
			if (PIECE.isFirst) {
				PIECE.isFirst = false;							//changes first piece's boolean
				PIECE.previousPiece = this;						//first piece's previous should be self
				
				if (conveyor.movementDirection == Conveyor.MOVEDIR.right) {
					// Rightward belts put the piece to the left of the old first piece, and
					// leftward belts put it to the right; for example, first at 300 with half
					// width 35 gives 230.
					transform.position = new Vector3(PIECE.transform.position.x - (_width * 2), transform.position.y, transform.position.z);			//move self to point behind most recently first
				}
				else {
					transform.position = new Vector3(PIECE.transform.position.x + (_width * 2), transform.position.y, transform.position.z);	
				}
			
				break;
			}
		}
		
		isFirst = true;									//self is now first
	}
	
	public tk2dBaseSprite mySprite {
		get {return _sprite;}
	}
}
