/*
 * Drifts the 2D rain intensity at random while the object is enabled. Start picks a starting
 * density between 0 and 1. Every half second the coroutine has a one-in-three chance each of
 * lowering it, raising it or leaving it alone. Each change is a random step of up to 0.1, clamped
 * to 0..0.95, passed to ApplyWeather.
 */
using UnityEngine;
using System.Collections;
using DigitalRuby.RainMaker;


public class WeatherController : MonoBehaviour
{
    public RainScript2D rainMaker;
    float rainDensity;
    float weatherDifference;
    float tempFloat;

    void Start()
    {
        ApplyWeather(0, 1);
    }

    private IEnumerator CheckingWeather()
    {
        while (true)
        {
            tempFloat = Random.Range(0f, 3f);

            if (tempFloat <= 1f)
            {
                // For example, density 0.5 with a drop of 0.07 gives a lower bound of 0.43, so the
                // new density is random in 0.43 to 0.5.
                tempFloat = Mathf.Clamp(rainDensity - Random.Range(0f, 0.1f), 0f, 0.95f);

                ApplyWeather(tempFloat, rainDensity);
            }
            else if (tempFloat <= 2f)
            {
                tempFloat = Mathf.Clamp(rainDensity + Random.Range(0f, 0.1f), 0f, 0.95f);

                ApplyWeather(rainDensity, tempFloat);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    private void ApplyWeather(float min, float max)
    {
        // Picks the new density between the two bounds and pushes it to the rain script.
        rainDensity = Random.Range(min, max);
        weatherDifference = 1f - rainDensity;
        tempFloat = 0.5f * weatherDifference;

        rainMaker.RainIntensity = rainDensity;
    }

    private void OnEnable()
    {
        StartCoroutine(CheckingWeather());
    }
    private void OnDisable()
    {
        // Stops the weather loop; OnEnable starts a fresh one when the object is enabled again.
        StopAllCoroutines();
    }
}
