/*
 * Detects kick hits live from this object's AudioSource: each frame while it plays, Update sums
 * the spectrum bins between lowHz and highHz and compares that sum with a smoothed running average
 * times sensitivity. A sum above that threshold, more than minInterval seconds of playback after
 * the last hit, raises OnDrumHit with the playback time and an intensity.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DrumHit : MonoBehaviour
{
    public event System.Action<float,float> OnDrumHit;

    [Header("Spectrum")]
    public int spectrumSize = 1024;
    public FFTWindow fftWindow = FFTWindow.BlackmanHarris;

    [Header("Kick band (approx)")]
    [Range(0, 200)] public float lowHz = 40f;
    [Range(0, 400)] public float highHz = 140f;

    [Header("Detection")]
    public float sensitivity = 1.6f;
    public float minInterval = 0.09f;

    private AudioSource src;
    private float[] spectrum;

    private float lastHitTime = -999f;
    private float avgEnergy = 0f;
    public float avgSmooth = 0.05f;

    private void Awake()
    {
        src = GetComponent<AudioSource>();
        spectrum = new float[spectrumSize];
    }

    private void Update()
    {
        if (!src.isPlaying) return;

        // Unity requires spectrumSize to be a power of two from 64 to 8192 for this call.
        src.GetSpectrumData(spectrum, 0, fftWindow);

        float energy = BandEnergy(lowHz, highHz);

        
        avgEnergy = Mathf.Lerp(avgEnergy, energy, avgSmooth);
        float threshold = avgEnergy * sensitivity;

        float t = src.time;

        if (energy > threshold && (t - lastHitTime) > minInterval)
        {
            lastHitTime = t;
            // Intensity is how far energy beats the threshold: energy 0.2 over threshold 0.16
            // gives 1.25.
            float intensity = threshold > 0 ? energy / threshold : 0f;
            OnDrumHit?.Invoke(t, intensity);
        }

        Debug.Log($"DRUM ENERGY: {energy:F6} | AVG: {avgEnergy:F6} | THRESHOLD: {avgEnergy * sensitivity:F6}");

    }

    private float BandEnergy(float hzMin, float hzMax)
    {
        float nyquist = AudioSettings.outputSampleRate * 0.5f;

        // Bins span 0 to Nyquist; at a 48000 Hz output rate with 1024 bins, 40 Hz maps to bin 1
        // and 140 Hz to bin 6, both summed inclusively.
        int iMin = Mathf.Clamp(Mathf.FloorToInt(hzMin / nyquist * spectrumSize), 0, spectrumSize - 1);
        int iMax = Mathf.Clamp(Mathf.CeilToInt (hzMax / nyquist * spectrumSize), 0, spectrumSize - 1);

        float sum = 0f;
        for (int i = iMin; i <= iMax; i++)
            sum += spectrum[i];

        return sum; // per un pezzo monofonico va benissimo
    }
}
