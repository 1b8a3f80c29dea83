/*
 * Sets up the main menu for the season stored in ScoreManagerMy.info.boughtStuff[2] and then keeps
 * varying the rain. CheckSeason keeps only that season's rain maker active, applies the season's
 * materials and light colour, and starts SetRain. SetRain waits one physics step, picks a starting
 * density, then starts an endless loop that may nudge the density down or up every 3 seconds. Each
 * density change scales the fire pit, the smoke size and the fire light by one minus the density,
 * so heavier rain gives a smaller fire. WeatherR blocks a new SetRain while one is recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.RainMaker;

public class MainMenuWeather : MonoBehaviour {

    public RainScript2D[] weatherMakers;
    public Transform treeHolder;
    public JustMaterials groundMat;
    public JustMaterials bgMat;
    public int season;
    public Transform firePit;
    public ParticleSystem smokeParticles;
    public Light fireLight;
    public Color[] dirLightCols;
    public Light dirLight;

    private float rainDensity;
    private float weatherDifference;
    private float tempFloat;
    private float startSmokeSize, startFireIntensity;
    private Coroutine WeatherR;

	// Use this for initialization
	void Start () {
        season = ScoreManagerMy.info.boughtStuff[2];
        // The starting values are captured once, so each change scales from them instead of
        // compounding.
        startSmokeSize = smokeParticles.main.startSize.constant;
        startFireIntensity = fireLight.intensity;

        CheckSeason();
	}

    void OnApplicationFocus(bool focused)
    {
        // Starts the rain only after the splash has been shown and when no SetRain is recorded.
        if (GameManagerMy.info.showedSplashScreen && WeatherR == null)
        {
            WeatherR = StartCoroutine(SetRain());
        }
    }

    private void OnEnable()
    {
        if (GameManagerMy.info.showedSplashScreen && WeatherR == null)
        {
            WeatherR = StartCoroutine(SetRain());
        }
    }

    // Disabling stops the rain loop, so enabling starts it again.
    private void OnDisable()
    {
        WeatherR = null;
    }

    private IEnumerator SetRain()
    {
        yield return new WaitForFixedUpdate();
        ApplyWeather(0f, 0.95f);
        StartCoroutine(KeepChangingWeather());
    }

    private IEnumerator KeepChangingWeather()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);

            // The roll of 0 to 3 gives three roughly equal cases: up to 1 lowers the density by up
            // to 0.1, up to 2 raises it by up to 0.1, and above 2 leaves it alone. Bounds are
            // clamped to 0 to 0.95.
            tempFloat = Random.Range(0f, 3f);

            if (tempFloat <= 1)
            {
                tempFloat = Mathf.Clamp(rainDensity - Random.Range(0f, 0.1f), 0, 0.95f);
                // The new density is drawn between the lowered bound and the current value; for
                // example, 0.5 with a bound of 0.45 picks from 0.45 to 0.5.
                ApplyWeather(tempFloat, rainDensity);
            }
            else if (tempFloat <= 2)
            {
                tempFloat = Mathf.Clamp(rainDensity + Random.Range(0f, 0.1f), 0, 0.95f);
                ApplyWeather(rainDensity, tempFloat);
            }
        }
    }

    private void ApplyWeather(float min, float max)
    {
        rainDensity = Random.Range(min, max);
        // For example, density 0.3 gives a difference of 0.7, a fire pit scale of 0.35, and smoke
        // size and light at 0.7 of their starting values.
        weatherDifference = 1 - rainDensity;
        tempFloat = 0.5f * weatherDifference;
        weatherMakers[season].RainIntensity = rainDensity;
        firePit.localScale = new Vector3(tempFloat, tempFloat, tempFloat);
        ParticleSystem.MainModule main = smokeParticles.main;
        tempFloat = startSmokeSize;
        tempFloat *= weatherDifference;
        main.startSizeMultiplier = tempFloat;

        fireLight.intensity = startFireIntensity * weatherDifference;
    }

    private void CheckSeason()
    {
        // Every rain maker except this season's is switched off. season must be a valid index for
        // weatherMakers and dirLightCols and for both material lists.
        for (int i = weatherMakers.Length - 1; i >= 0; i--)
        {
            if (i != season)
                weatherMakers[i].gameObject.SetActive(false);
        }

        groundMat.SetMaterial(season);
        bgMat.SetMaterial(season);
        dirLight.color = dirLightCols[season];

        // Season 2 swaps the first tree group for the second instead of recolouring it. Other
        // seasons set the material on the first child of every tree in the first group.
        if (season == 2)
        {
            treeHolder.GetChild(0).gameObject.SetActive(false);
            treeHolder.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < treeHolder.GetChild(0).childCount; i++)
                treeHolder.GetChild(0).GetChild(i).GetChild(0).GetComponent<JustMaterials>().SetMaterial(season);
        }

        // Starts every particle system directly under the active season's rain maker.
        for (int i = 0; i < weatherMakers[season].transform.childCount; i++)
        {
            if (weatherMakers[season].transform.GetChild(i).GetComponent<ParticleSystem>())
                weatherMakers[season].transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }

        if (WeatherR == null)
        {
            WeatherR = StartCoroutine(SetRain());
        }
    }
}
