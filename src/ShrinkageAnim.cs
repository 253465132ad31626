/*
 * Animates a sprite's scale as a pop and then a vanish, with each axis handled separately. Per
 * axis, it can grow from the default scale to increaseScale over the increase time, then shrink to
 * zero over the decrease time. The X and Y axes run as independent coroutines. Start records the
 * default scale, widens overallTime to cover the longer axis and fills increaseScale for any axis
 * that does not grow. ResetSize restores the default scale, waiting a frame at a time until Start
 * has run.
 */
using UnityEngine;
using System.Collections;

public class ShrinkageAnim : MonoBehaviour {
    public float overallTime = 0.1f;
    public float increaseYTime;
    public float increaseXTime;
    public float decreaseXTime;
    public float decreaseYTime = 0.1f;
    public Vector3 explosionScale = Vector3.one;
    public bool subObstacle = false;

    public Vector3 increaseScale;

    private tk2dBaseSprite _sprite;

    private Vector3 _defaultScale;
    private bool _hasStarted = false;

	// Use this for initialization
	void Awake () {
        _sprite = GetComponent<tk2dBaseSprite>();
        if (_sprite == null)
        {
            enabled = false;
            return;
        }

	}

    void Start()
    {
        _defaultScale = _sprite.scale;

        // overallTime is only ever raised to the longer axis total. For example, with Y at 0.05 +
        // 0.1 and X at 0.2 + 0.1, an overallTime of 0.1 becomes 0.3.
        if (increaseYTime + decreaseYTime > overallTime || increaseXTime + decreaseXTime > overallTime)
        {
            if (increaseYTime + decreaseYTime >= increaseXTime + decreaseXTime)
            {
                overallTime = increaseYTime + decreaseYTime;
            }
            else 
            {
                overallTime = increaseXTime + decreaseXTime;
            }
        }

        if (increaseYTime <= 0)
        {
            // An axis that does not grow gets its current scale as increaseScale, because Decrease
            // shrinks from increaseScale.
            increaseScale = new Vector3(increaseScale.x, _sprite.scale.y, increaseScale.z);
        }

        if (increaseXTime <= 0)
        {
            increaseScale = new Vector3(_sprite.scale.x, increaseScale.y, increaseScale.z);
        }

        _hasStarted = true;
    }
	
    public void ResetSize()
    {
        if (_hasStarted)
        {
            _sprite.scale = _defaultScale;
        }
        else
        {
            // Before Start has recorded _defaultScale there is nothing to restore, so the call is
            // retried on the next frame.
            StartCoroutine(ResetDelay());
        }
    }

    IEnumerator ResetDelay()
    {
        yield return null;
        ResetSize();
    }

    public void Shrink()
    {
        if (increaseYTime > 0 || increaseXTime > 0)
        {
            // The sign is flipped to match the default, so a mirrored sprite with negative scale
            // grows without flipping over.
            if ((_defaultScale.x < 0 && increaseScale.x > 0) || (_defaultScale.x > 0 && increaseScale.x < 0))
            {
                increaseScale = new Vector3(increaseScale.x * -1, increaseScale.y, increaseScale.z);
            }
            if ((_defaultScale.y < 0 && increaseScale.y > 0) || (_defaultScale.y > 0 && increaseScale.y < 0))
            {
                increaseScale = new Vector3(increaseScale.x, increaseScale.y * -1, increaseScale.z);
            }
        }

        // An axis with neither an increase time nor a decrease time keeps its scale.
        if (increaseYTime > 0)
        {
            StartCoroutine(Increase(false));
        }
        else if (decreaseYTime > 0)
        {
            StartCoroutine(Decrease(false));
        }

        if (increaseXTime > 0)
        {
            StartCoroutine(Increase(true));
        }
        else if (decreaseXTime > 0)
        {
            StartCoroutine(Decrease(true));
        }
    }

    public void StopAll()
    {
        // Stops both axes where they are, leaving the current scale in place.
        StopAllCoroutines();
    }

    void OnDespawned()
    {
        StopAllCoroutines();
        ResetSize();
    }

    IEnumerator Increase(bool isX)
    {
        float duration = 0;
        float elapsed = 0;
        if (isX)
        {
            duration = increaseXTime;
        }
        else
        {
            duration = increaseYTime;
        }

        while (elapsed < duration)
        {
            Vector3 increase = Vector3.zero;
            if (isX)
            {
                // Each axis grows from the default scale, not the current one. It rereads the
                // other axis every frame, so the X and Y coroutines do not overwrite each other.
                increase = new Vector3(Mathf.Lerp(_defaultScale.x, increaseScale.x, elapsed / duration), _sprite.scale.y, _sprite.scale.z);
            }
            else
            {
                increase = new Vector3(_sprite.scale.x, Mathf.Lerp(_defaultScale.y, increaseScale.y, elapsed / duration), _sprite.scale.z);
            }

            _sprite.scale = increase;

            elapsed += Time.deltaTime;

            yield return null;
        }

        // The loop ends before t reaches 1, so the exact target is set afterward.
        if (isX)
        {
            _sprite.scale = new Vector3(increaseScale.x, _sprite.scale.y, _sprite.scale.z);
        }
        else
        {
            _sprite.scale = new Vector3(_sprite.scale.x, increaseScale.y, _sprite.scale.z);
        }       

        // Growth hands off to the shrink on the same axis when that axis has a decrease time.
        if (isX && decreaseXTime > 0)
        {
            StartCoroutine(Decrease(true));
        }
        else if(!isX && decreaseYTime > 0)
        {
            StartCoroutine(Decrease(false));
        }       
    }

    IEnumerator Decrease(bool isX)
    {
        float duration = 0;
        float elapsed = 0;
        if (isX)
        {
            duration = decreaseXTime;
        }
        else
        {
            duration = decreaseYTime;
        }     

        while (elapsed < duration)
        {
            Vector3 decrease = Vector3.zero;
            if (isX)
            {
                // Shrinks toward zero; a 0.1 s duration at 60 frames per second takes about 6
                // frames.
                decrease = new Vector3(Mathf.Lerp(increaseScale.x, 0, elapsed / duration), _sprite.scale.y, _sprite.scale.z);
            }
            else
            {
                decrease = new Vector3(_sprite.scale.x, Mathf.Lerp(increaseScale.y, 0, elapsed / duration), _sprite.scale.z);
            }

            _sprite.scale = decrease;
            elapsed += Time.deltaTime;

            yield return null;
        }

        if (isX)
        {
            // The axis ends at exactly zero, which leaves the sprite invisible until ResetSize.
            _sprite.scale = new Vector3(0, _sprite.scale.y, _sprite.scale.z);
        }
        else
        {
            _sprite.scale = new Vector3(_sprite.scale.x, 0, _sprite.scale.z);
        }       
    }

    public void EditorShrink()
    {
        Shrink();
        // Restores the size one second after the longest axis should have finished.
        StartCoroutine(EditorDelayReset(overallTime + 1));
    }

    IEnumerator EditorDelayReset(float time)
    {
        yield return new WaitForSeconds(time);
        ResetSize();
    }
}
