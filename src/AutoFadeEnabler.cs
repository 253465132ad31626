/*
 * On every enable after the first, plays forward each TweenAlpha found under this object except
 * those listed in exceptions; the first enable only arms it.
 */
using UnityEngine;

public class AutoFadeEnabler : MonoBehaviour
{
    public TweenAlpha[] exceptions;
    public bool recheckOnEnable;

    private TweenAlpha[] tweens;
    private bool firstEnabled;

    private void Awake()
    {
        tweens = GetComponentsInChildren<TweenAlpha>();
    }

    private void OnEnable()
    {
        if (firstEnabled)
        {
            if (recheckOnEnable)
            {
                // Picks up TweenAlpha children added since Awake; without this the list cached in
                // Awake is reused.
                tweens = GetComponentsInChildren<TweenAlpha>();
            }

            foreach (TweenAlpha t in tweens)
            {
                bool grab = true;
                if (exceptions != null && exceptions.Length > 0)
                {
                    foreach (TweenAlpha e in exceptions)
                    {
                        if (e == t) grab = false;
                    }
                }

                if (grab) t.PlayForward();
            }
        }
        firstEnabled = true;
    }
}
