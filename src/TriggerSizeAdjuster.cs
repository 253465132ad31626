/*
 * Editor helper, run from the context menu, that makes short BaseTrigger box colliders under this
 * object taller. Each such box whose height is below threshold grows by newTotal.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TriggerSizeAdjuster : MonoBehaviour
{
    public float threshold;

    public float newTotal;

    public TriggerSizeAdjuster() : base()
    {
        this.threshold = 100f;
        this.newTotal = 300f;
    }

    [ContextMenu("Adjust Trigger Sizes")]
    public void Adjust()
    {
        BaseTrigger[] triggers = base.GetComponentsInChildren<BaseTrigger>();
        if (triggers == null || triggers.Length < 1)
        {
            return;
        }
        for (int i = 0; i < triggers.Length; i++)
        {
            BoxCollider box = triggers[i].GetComponent<BoxCollider>();
            if (box != null)
            {
                // Boxes at or above threshold are skipped. With the defaults, a box 50 high
                // becomes 350, so running the command again leaves it alone.
                if (box.size.y < this.threshold)
                {
                    box.size = new Vector3(box.size.x, box.size.y + this.newTotal, box.size.z);
                    // Shifting the center up by half the added height keeps the bottom edge fixed:
                    // height 50 centered at 0 becomes 350 centered at 150, and the bottom stays at
                    // -25.
                    box.center = new Vector3(box.center.x, box.center.y + this.newTotal * 0.5f, box.center.z);
                }
            }
        }
    }
}
