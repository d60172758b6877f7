using UnityEngine;

[RequireComponent(typeof(GUIText))]

public class FPSHUD : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    void Awake()
    {
        // Set target framerate for optimal results
        Application.targetFrameRate = 60;
        // Skips the GUILayout pass for this component's OnGUI.
        useGUILayout = false;
    }

    void Start()
    {
        // Without a GUIText the HUD turns itself off, so Update never runs.
        if (!GetComponent<GUIText>())
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate; 30 frames of 1/60 s add up to 1800 over 0.5 s, so the average is
        // 60.00.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            GetComponent<GUIText>().text = format;

            // Below 10 is red, 10 up to but not including 20 is yellow, and 20 or more is green.
            if (fps < 10)
                GetComponent<GUIText>().material.color = Color.red;
            else
            {
                if (fps < 20)
                    GetComponent<GUIText>().material.color = Color.yellow;
                else
                    GetComponent<GUIText>().material.color = Color.green;
            }
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
