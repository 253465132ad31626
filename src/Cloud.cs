/*
 * Scrolls a cloud sprite sideways. Once it passes the right edge of the visible bounds, it returns
 * to half a sprite width left of the bounds, at a height within 50 units of where it started. A
 * check every nine frames stops all movement for good once the ship is more than DestroyYOffset
 * above the cloud's starting height.
 */
using UnityEngine;
using System.Collections;

public class Cloud : MonoBehaviour {
	public float speed = 50f;
	public bool moveRight = true;
	private bool visible = true;
	private float myY;
	private float startX;
	private float spriteSize;

	void Start() {
		myY = transform.position.y;

		StartCoroutine(StaggeredUpdate());

		spriteSize = GetComponent<tk2dSprite>().GetBounds().size.x;

		startX = GameManager.RealBoundsOrigin.x - spriteSize/2;
	}
	
	void Update() {
		if (visible) {
			if (moveRight) {
				transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
			}
			else {
				transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
			}

			if (transform.position.x > GameManager.RealBoundsTopRight.x + spriteSize/2) {
				transform.position = new Vector3(startX, Random.Range(myY + 50.0f, myY - 50.0f), transform.position.z);
			}
		}
	}

	IEnumerator StaggeredUpdate()
	{
		while (visible) {
			for (int i = 0; i < 8; i++) {
				yield return null;
			}

			if (GameManager.StarShipHeight - myY > GameManager.DestroyYOffset) 
				visible = false;

			yield return null;
		}
	}
}
