/*
 * Writes an FPS reading into the Text on this object. On enable, a loop starts a sampling
 * coroutine once per second. Each sampling run counts frames until more than 0.25 s of frame time
 * has built up, writes frames divided by time, and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FpsIndicatorMy : MonoBehaviour {

    float deltaTime = 0.0f;

    float msec;
    float fps;
    Text fpsText;

    private int frameCount = 0;
    private float dt = 0.0f;

    private float updateRate = 4.0f;  // 4 updates per sec.
    private float nextUpdate = 0;

    // Use this for initialization
    void Awake()
    {
        fpsText = GetComponent<Text>();
    }

    void Start () {
		
	}

    private IEnumerator WaitSeconds()
    {
        while (true)
        {
            // Each run adds to the shared frameCount and dt fields, so these counts carry over
            // from one run to the next.
            StartCoroutine(CalculateFPS());
            yield return new WaitForSeconds(1f);
        }
    }

    private IEnumerator CalculateFPS()
    {
        while (true)
        {
            // Add frame and delta
            frameCount++;
            dt += Time.deltaTime;

            // When delta time exceeds the set time, calculate FPS
            if (dt > 1.0 / updateRate)
            {
                // For example, 16 frames over 0.26 s gives about 61.5, shown as 62FPS.
                fps = frameCount / dt;

                // Reset values for next update
                frameCount = 0;
                // Subtracting the window instead of zeroing carries the overshoot into the next
                // run's total.
                dt -= 1.0f / updateRate;
                fpsText.text = fps.ToString("F0") + "FPS ";
                yield break;
            }

            yield return null;
        }
    }

    void OnEnable()
    {
        nextUpdate = Time.time;
        StartCoroutine(WaitSeconds());
    }
}
