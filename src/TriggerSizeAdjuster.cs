using UnityEngine;

/// <summary>
/// Runs in edit mode so Adjust can be called on scene objects without entering play mode.
/// </summary>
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
        BaseTrigger[] componentsInChildren = base.GetComponentsInChildren<BaseTrigger>();
        // Nothing to grow when there are no BaseTrigger children.
        if (componentsInChildren == null || (int)componentsInChildren.Length < 1)
        {
            return;
        }
        for (int i = 0; i < (int)componentsInChildren.Length; i++)
        {
            BoxCollider component = componentsInChildren[i].GetComponent<BoxCollider>();
            if (component != null)
            {
                // Only boxes shorter than threshold grow, so running Adjust twice does not grow a
                // box again once it reaches threshold.
                if (component.size.y < this.threshold)
                {
                    component.size = new Vector3(component.size.x, component.size.y + this.newTotal, component.size.z);
                    // Raising the centre by half the added height keeps the bottom edge in place,
                    // e.g. adding 300 moves the centre up 150, so the box only extends upward.
                    component.center = new Vector3(component.center.x, component.center.y + this.newTotal * 0.5f, component.center.z);
                }
            }
        }
    }
}
