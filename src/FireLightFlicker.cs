/*
 * Animates a light as flickering fire: each frame one Perlin noise sample, taken along a
 * time-scrolled line, drives intensity, color and range together, so all three rise and fall in
 * step.
 */
using UnityEngine;

public class FireLightFlicker : MonoBehaviour
{
    [Header("Light Settings")]
    public Light fireLight;

    [Header("Intensity Flicker")]
    public float baseIntensity = 1f;
    public float flickerAmount = 0.5f;
    public float speed = 2f;

    [Header("Color Flicker")]
    public Color baseColor = new Color(1f, 0.5f, 0.1f);
    public Color flickerColor = new Color(1f, 0.7f, 0.3f);

    [Header("Range Flicker")]
    public float baseRange = 5f;
    public float rangeAmount = 2f;

    private float noiseOffset;

    void Awake()
    {
        if (fireLight == null)
        {
            fireLight = GetComponent<Light>();
        }

        // A random start point in the noise keeps several flickering lights from moving in unison.
        noiseOffset = Random.Range(0f, 1000f);
    }

    void Update()
    {
        if (fireLight == null) return;

        // With noise 0.5 and the defaults, intensity becomes 1.25 and range 6.
        float noise = Mathf.PerlinNoise(Time.time * speed + noiseOffset, 0f);

        // Intensity
        fireLight.intensity = baseIntensity + (noise * flickerAmount);

        // Color
        fireLight.color = Color.Lerp(baseColor, flickerColor, noise);

        // Range
        fireLight.range = baseRange + (noise * rangeAmount);
    }
}
