/*
 * In a tutorial scene, this chunk trigger reports the ship's arrival to the tutorial manager. When
 * the ship enters, it waits a frame and then passes specialEventNum to TriggerInSequence, or to
 * TriggerNextSequence when autoNextSequence is set. Outside tutorial scenes it runs the inherited
 * WaitFrame.
 */
using System.Collections;
using UnityEngine;

public class TutorialChunkTrigger : NewChunkTrigger
{
    public bool autoNextSequence;

    public int specialEventNum;

    public TutorialChunkTrigger() : base()
    {
        this.specialEventNum = -1;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||, so the tag and name exclusions filter only the ship's child
        // colliders. The ship's own collider always passes.
        if (other.gameObject == GameManager.StarShipObject || other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
        {
            if (GameManager.TutorialManagerRef.tutorialScene)
            {
                base.StartCoroutine(this.TutorialWaitFrame());
            }
            else
            {
                base.StartCoroutine(this.WaitFrame());
            }
        }
    }

    private IEnumerator TutorialWaitFrame()
    {
        yield return null;
        if (!this.autoNextSequence)
        {
            GameManager.TutorialManagerRef.TriggerInSequence(this.specialEventNum);
        }
        else
        {
            GameManager.TutorialManagerRef.TriggerNextSequence(this.specialEventNum);
        }
        yield break;
    }
}
