/*
 * Runs tutorial event eventToRun one frame after the ship, or one of its child colliders, enters
 * this trigger.
 */
using System.Collections;
using UnityEngine;

public class TutorialEventTrigger : BaseTrigger
{
    public int eventToRun;

    public TutorialEventTrigger() : base()
    {
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // The tag and name exclusions apply only to the child-collider branch, since && binds
        // tighter than ||.
        if (other.gameObject == GameManager.StarShipObject || other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
        {
            base.StartCoroutine(this.WaitFrame());
        }
    }

    private IEnumerator WaitFrame()
    {
        yield return null;
        GameManager.TutorialManagerRef.RunEvent(this.eventToRun);
        yield break;
    }
}
