/*
 * Moves a pooled tumbleweed in random hops toward the side opposite the one it spawns on.
 * OnSpawned picks the direction from GameManager.ExactMidPoint, rolls a bounce and starts
 * VertPosition, which re-rolls and restarts itself after each hop. With slowAtBottomOfBounce set,
 * VertPosition also eases the horizontal travel and the spin within each hop. Otherwise
 * HorizontalMovement and Rotate run at constant rates. Once the tumbleweed is visible, DistCheck
 * returns it to the Enemies pool after it leaves view, and despawning stops all its coroutines.
 */
using PathologicalGames;
using System;
using System.Collections;
using UnityEngine;

public class Tumbleweed : MonoBehaviour
{
    public float minBounceTime;

    public float maxBounceTime;

    private float _bounceTime;

    public float minBounceHeight;

    public float maxBounceHeight;

    private float _bounceHeight;

    public float horizontalSpeed;

    /// <summary>
    /// Horizontal length of one hop, set only in OnSpawned from the first bounce time. Later hops
    /// re-roll their duration but cover this same distance.
    /// </summary>
    private float _bounceDistance;

    private bool _movingLeft;

    public tk2dBaseSprite sprite;

    public float rotationRate;

    public bool slowAtBottomOfBounce;

    public Tumbleweed() : base()
    {
        this.slowAtBottomOfBounce = true;
    }

    private IEnumerator DistCheck()
    {
        while (true)
        {
            // Visibility is tested once every 26 frames or so, not every frame.
            for (int i = 0; i < 25; i++)
            {
                yield return null;
            }
            if (!this.sprite.renderer.isVisible)
            {
                // Once it has been seen and then leaves view, it goes back to the Enemies pool.
                PoolManager.Pools["Enemies"].Despawn(base.transform);
            }
            yield return null;
        }
    }

    private IEnumerator HorizontalMovement()
    {
        while (true)
        {
            float x;
            if (!this._movingLeft)
            {
                x = base.transform.position.x + this.horizontalSpeed * Time.deltaTime;
            }
            else
            {
                x = base.transform.position.x - this.horizontalSpeed * Time.deltaTime;
            }
            base.transform.position = new Vector3(x, base.transform.position.y, base.transform.position.z);
            yield return null;
        }
    }

    private void NewBounce()
    {
        this._bounceTime = UnityEngine.Random.Range(this.minBounceTime, this.maxBounceTime);
        this._bounceHeight = UnityEngine.Random.Range(this.minBounceHeight, this.maxBounceHeight);
    }

    private void OnBecameVisible()
    {
        base.StartCoroutine(this.DistCheck());
    }

    private void OnDespawned()
    {
        base.StopAllCoroutines();
    }

    private void OnSpawned()
    {
        // Spawning at or right of the midpoint makes it travel left, toward the other side.
        if (base.transform.position.x >= GameManager.ExactMidPoint)
        {
            this._movingLeft = true;
        }
        else
        {
            this._movingLeft = false;
        }
        this.NewBounce();
        base.StartCoroutine(this.VertPosition());
        if (!this.slowAtBottomOfBounce)
        {
            base.StartCoroutine(this.HorizontalMovement());
            base.StartCoroutine(this.Rotate());
        }
        else
        {
            // For example, horizontalSpeed 4 with a 1.5 s bounce gives 6 units per hop.
            this._bounceDistance = this.horizontalSpeed * this._bounceTime;
        }
    }

    private IEnumerator Rotate()
    {
        // Back and forward rotate in opposite directions around z, so the spin matches the
        // direction of travel.
        Vector3 dir = Vector3.back;
        if (this._movingLeft)
        {
            dir = Vector3.forward;
        }
        while (true)
        {
            this.sprite.transform.Rotate(dir * this.rotationRate * Time.deltaTime);
            yield return null;
        }
    }

    private void Start()
    {
        if (Time.time == 0f)
        {
            this.OnSpawned();
        }
    }

    private IEnumerator VertPosition()
    {
        float elapsed = 0f;
        // Lerp clamps at the end of a hop, so the tumbleweed lands exactly at minHeight. The next
        // hop then starts from the same ground level.
        float minHeight = base.transform.position.y;
        float maxHeight = minHeight + this._bounceHeight;
        float startingX = base.transform.position.x;
        Vector3 dir = Vector3.back;
        if (this._movingLeft)
        {
            dir = Vector3.forward;
        }
        float realRotSpeed = 0f;
        while (elapsed < this._bounceTime)
        {
            elapsed += Time.deltaTime;
            // Height rises linearly to the peak at ratio 0.5 and falls back. With bounceHeight 2,
            // ratios 0.25 and 0.75 both give minHeight + 1. Spin speed peaks at the top and is
            // zero at both ends.
            float ratio = elapsed / this._bounceTime;
            float height;
            if (ratio > 0.5f)
            {
                float t = (ratio - 0.5f) * 2f;
                height = Mathf.Lerp(maxHeight, minHeight, t);
                realRotSpeed = Mathf.Lerp(this.rotationRate, 0f, t);
            }
            else
            {
                height = Mathf.Lerp(minHeight, maxHeight, ratio * 2f);
                realRotSpeed = Mathf.Lerp(0f, this.rotationRate, ratio * 2f);
            }
            float newX = base.transform.position.x;
            if (this.slowAtBottomOfBounce)
            {
                float targetX = this._movingLeft ? startingX - this._bounceDistance : startingX + this._bounceDistance;
                // SmoothStep eases in and out, so horizontal motion is slowest at the start and
                // end of each hop, the low points.
                newX = Mathf.SmoothStep(startingX, targetX, ratio);
                this.sprite.transform.Rotate(dir * realRotSpeed * Time.deltaTime);
            }
            base.transform.position = new Vector3(newX, height, base.transform.position.z);
            yield return null;
        }
        // Rolls a new time and height and begins the next hop from the landing point. This
        // coroutine then ends, so only one hop runs at a time.
        this.NewBounce();
        base.StartCoroutine(this.VertPosition());
    }
}
