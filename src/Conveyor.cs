/*
 * Moves a conveyor belt built from ConveyorBeltPiece children, starting only once any piece has
 * been on screen. Without flip movement it slides left or right at moveSpeed. With flip movement
 * it alternates flipping the piece sprites and stepping the belt by flipDistance every flipRate
 * seconds. The pieces recycle themselves at the trailing end. With resetPosOnSpawn, the first
 * spawn records the local positions of the belt and its pieces, and later spawns restore them.
 */
using UnityEngine;
using System.Collections;

public class Conveyor : MonoBehaviour {
	public MOVEDIR movementDirection = MOVEDIR.right;
	public bool useFlipMovement;
	public float moveSpeed = 100.0f;
	public float flipRate = 0.15f;
	public ConveyorBeltPiece[] allPieces;
	public float flipDistance = 71;
	public bool resetPosOnSpawn;
	
	private bool _hasBeenVisible;
	private bool _hasRefs;
	
	private Vector3 _mainPos;
	private Vector3[] _piecesPos;
	
	void Start() {
		// The sign is applied once in Start, so 71 becomes -71 for a leftward belt.
		if (movementDirection == MOVEDIR.left)
			flipDistance *= -1;
			
		allPieces = GetComponentsInChildren<ConveyorBeltPiece>();
		
		// Objects present at scene load run spawn setup here; those enabled later depend on
		// receiving OnSpawned.
		if (Time.time == 0)
			OnSpawned();
	}

	void OnSpawned() {
		foreach (ConveyorBeltPiece PIECE in allPieces) {
			if (PIECE.renderer.isVisible) {
				_hasBeenVisible = true;
				if (useFlipMovement)
					StartCoroutine(Flipper());
				
				break;
			}
		}
		
		if (resetPosOnSpawn) {
			if (_hasRefs) {
				transform.localPosition = _mainPos;
				for (int i = 0; i < allPieces.Length; ++i) {
					allPieces[i].transform.localPosition = _piecesPos[i];
				}
			}
			else {
				_mainPos = transform.localPosition;
				_piecesPos = new Vector3[allPieces.Length];
				for (int i = 0; i < allPieces.Length; ++i) {
					_piecesPos[i] = allPieces[i].transform.localPosition;
				}
				
				_hasRefs = true;
			}
		}
	}
	
	IEnumerator Flipper() {
		bool flipped = false;
		while (true) {
			yield return new WaitForSeconds(flipRate);

			//flip with movement   ----------
			if (flipped) {
				FlipSprites(true);
			}
			else {
				FlipSprites(false);
				// Each cycle of two waits moves the belt by one flipDistance, and the move happens
				// only on the unflipped step.
				transform.position = new Vector3(transform.position.x + flipDistance, transform.position.y, transform.position.z);			
			}
			flipped = !flipped;
		}	
	}
	
	private void FlipSprites(bool flip) {
		foreach (ConveyorBeltPiece PIECE in allPieces) {
			PIECE.mySprite.FlipX = flip;
		}
	}
	
	void OnDespawned() {
		StopAllCoroutines();
		_hasBeenVisible = false;
	}
	
	
	void Update() {
		if (!_hasBeenVisible) {
			for (int i = 0; i < allPieces.Length; i++) {
				if (allPieces[i].renderer.isVisible) {
					_hasBeenVisible = true;
					if (useFlipMovement)
						StartCoroutine(Flipper());
						
					break;
				}	
			}
		}
		
		if (!_hasBeenVisible) return;
		
		if (!useFlipMovement) {
			if (movementDirection == MOVEDIR.left)
				transform.Translate(Vector3.left * moveSpeed * Time.deltaTime);
			else
				transform.Translate(Vector3.right * moveSpeed * Time.deltaTime);
		}
	}
	
	
	
	public bool HasBeenVisible {
		get {return _hasBeenVisible;}
	}
	
	public enum MOVEDIR
	{
		left, 
		right
	}
}
