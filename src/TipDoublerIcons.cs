/*
 * Cycles a UISprite through a list of icons: fades each in over rampTime, holds it fully opaque
 * for pauseTime, fades it out over rampTime, then switches the sprite name to the next ID and
 * repeats. Start hides the sprite, and Update drives the three-phase loop with one shared elapsed
 * timer.
 */
using UnityEngine;

public class TipDoublerIcons : MonoBehaviour
{
    /// <summary>
    /// Phases run up, full, down and back to up; up is the default value, so the first frame starts
    /// a fade-in.
    /// </summary>
    private enum STATE
    {
        up,
        full,
        down
    }

    public int[] premiumIDs;

    public string prefix;

    public float pauseTime;

    public float rampTime;

    private UISprite spriteRef;

    private TipDoublerIcons.STATE state;

    /// <summary>
    /// Index into premiumIDs. It only advances after a fade-out, so the sprite already on the
    /// UISprite shows during the first cycle.
    /// </summary>
    private int spriteNum;

    /// <summary>
    /// Seconds spent in the current phase. It is reset to zero at each phase change, so time past
    /// the phase end is dropped.
    /// </summary>
    private float elapsed;

    public TipDoublerIcons() : base()
    {
    }

    private void Start()
    {
        this.spriteRef = base.GetComponent<UISprite>();
        this.spriteRef.alpha = 0f;
    }

    private void Update()
    {
        this.elapsed += Time.deltaTime;
        switch (this.state)
        {
            case TipDoublerIcons.STATE.up:
                // Mathf.Lerp clamps t, so alpha stays in 0..1. With rampTime 0.5, an elapsed of
                // 0.25 gives alpha 0.5.
                this.spriteRef.alpha = Mathf.Lerp(0f, 1f, this.elapsed / this.rampTime);
                if (this.elapsed >= this.rampTime)
                {
                    this.elapsed = 0f;
                    this.spriteRef.alpha = 1f;
                    this.state = TipDoublerIcons.STATE.full;
                }
                break;
            case TipDoublerIcons.STATE.full:
                {
                    if (this.elapsed >= this.pauseTime)
                    {
                        this.elapsed = 0f;
                        this.state = TipDoublerIcons.STATE.down;
                    }
                    break;
                }
            case TipDoublerIcons.STATE.down:
                {
                    this.spriteRef.alpha = Mathf.Lerp(1f, 0f, this.elapsed / this.rampTime);
                    if (this.elapsed >= this.rampTime)
                    {
                        this.elapsed = 0f;
                        this.spriteRef.alpha = 0f;
                        this.spriteNum++;
                        // Wraps to the first ID: with three IDs the index runs 0, 1, 2, 0.
                        if (this.spriteNum >= this.premiumIDs.Length)
                        {
                            this.spriteNum = 0;
                        }
                        // The name is the prefix followed by the ID as decimal text. It is set
                        // while alpha is 0, so the swap is not seen.
                        this.spriteRef.spriteName = string.Concat(new object[] { this.prefix, this.premiumIDs[this.spriteNum] });
                        this.state = TipDoublerIcons.STATE.up;
                    }
                    break;
                }
        }
    }
}
