/*
 * On the second LateUpdate only, points this object's TweenPosition from its current local
 * position to that position shifted by offset on y, e.g. y 100 becomes 91; with no TweenPosition
 * it disables itself.
 */
using UnityEngine;

public class ButtonTweenCorrection : MonoBehaviour 
{
    private TweenPosition tween;
    private bool run;

    private int count;
    
    public float offset = -9f;

    // Use this for initialization
    void Start () 
    {
        tween = GetComponent<TweenPosition>();
        if (tween == null) enabled = false;
    }
    
    void LateUpdate () 
    {    
        if (!run)
        {
            count++;
            if (count > 1)
            {
                tween.from = transform.localPosition;
                tween.to = new Vector3(transform.localPosition.x, transform.localPosition.y + offset, transform.localPosition.z);
                run = true;
            }
        }
    }
}
