/*
 * Fades out and lifts a shadow sprite and its top sprite once the ship lifts off, then deactivates
 * the object after disappearTime. Update starts the Disable coroutine on the first lift-off frame.
 * On later frames it lerps both alphas toward zero and moves the object up at the ship's vertical
 * speed. Disable resets the flag and timer before deactivating the object.
 */
using UnityEngine;
using System.Collections;

public class Starshadow : MonoBehaviour {
    public float disappearTime = 3f;
    
    private float startingAlpha;
    private float startingTopAlpha;
    private float elapsedTime = 0;
    
    private bool disappear = false;

    private tk2dSprite sprite;
    public tk2dSprite topSprite;

    void Start() {
        sprite = GetComponent<tk2dSprite>();
        startingAlpha = sprite.color.a;
        startingTopAlpha = topSprite.color.a;
    }
	
	void Update () {
        if (GameManager.StarShip.IsLiftedOff && !disappear) {
            disappear = true;
            // The frame that starts fading does not fade; alpha first changes on the following
            // frame.
            StartCoroutine(Disable());
        } else if (disappear) {
            elapsedTime += Time.deltaTime;

            // Both colours become black, and only the alpha follows from the starting values.
            sprite.color = new Color(0f, 0f, 0f, Mathf.Lerp(startingAlpha, 0f, elapsedTime/disappearTime));
            topSprite.color = new Color(0f, 0f, 0f, Mathf.Lerp(startingTopAlpha, 0f, elapsedTime / disappearTime));

            transform.Translate(Vector3.up * GameManager.StarShip.VertSpeed * Time.deltaTime, Space.Self);
        }
	}

    IEnumerator Disable() {
        yield return new WaitForSeconds(disappearTime);
        disappear = false;
        elapsedTime = 0f;
        gameObject.SetActive(false);
    }
}
