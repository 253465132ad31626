/*
 * Shows the frame rate in the attached label, averaged over each update interval and colored by
 * how fast it is.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private UILabel label;
    public float updateInterval = 0.5F;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeLeft; // Left time for current interval

    void Start()
    {
        label = GetComponent<UILabel>();
        timeLeft = updateInterval;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        // Adds this frame's rate scaled by the time scale; at timeScale 1 and 0.02 seconds per
        // frame it adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeLeft <= 0)
        {
            // Mean of the per-frame rates, for example accum 1500 over 30 frames gives 50.
            float fps = accum / frames;
            string format = System.String.Format("FPS: {0:F2}", fps);
            label.text = format;

            // Below 10 shows red, 10 up to under 30 shows yellow, and 30 or more shows green.
            if (fps < 10)
                label.color = Color.red;
            else
                if (fps < 30)
                    label.color = Color.yellow;
                else
                    label.color = Color.green;

            timeLeft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
