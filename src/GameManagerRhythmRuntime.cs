/*
 * Turns a music clip into timed enemy spawns. Start checks the Inspector references and scans the
 * whole clip for loud frames before playback. It then schedules the music on the audio DSP clock
 * and sets ready. Update measures song time from that clock and spawns one enemy for each detected
 * hit due within lookAhead seconds, walking the event list with eventIndex. SpawnEnemy picks a
 * prefab and places it on a randomly chosen mirrored side of spawnPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManagerRhythmRuntime : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource musicSource;
    public AudioClip clip;

    [Header("Enemies")]
    public GameObject[] enemies;
    public Transform spawnPosition;

    public double startDelay = 0.25;

    [Header("Analyzer (semplice)")]
    public int windowSize = 1024;
    public float sensitivity = 1.6f;
    public float minIntervalSec = 0.09f;
    public int yieldEveryFrames = 250;

    [Header("Spawn Timing")]
    public float lookAhead = 0.05f;

    [Header("Enemy Selection")]
    public bool randomEnemy = true;

    /// <summary>
    /// Filled in ascending time order by the analysis, which the forward-only eventIndex scan in
    /// Update relies on.
    /// </summary>
    private readonly List<RhythmHitEvent> events = new List<RhythmHitEvent>();
    private int eventIndex = 0;
    private int enemyIndex = 0;

    private double dspStartTime;
    private bool ready = false;

    

    private IEnumerator Start()
    {
        if (musicSource == null)
        {
            Debug.LogError("Assegna musicSource nell'Inspector.");
            yield break;
        }

        if (clip == null)
        {
            Debug.LogError("Assegna clip nell'Inspector.");
            yield break;
        }

        if (spawnPosition == null)
        {
            Debug.LogError("Assegna spawnPosition nell'Inspector.");
            yield break;
        }

        if (enemies == null || enemies.Length == 0)
        {
            Debug.LogError("Array enemies vuoto.");
            yield break;
        }

        Debug.Log("Analisi audio in corso...");

        yield return AnalyzeHitsCoroutine(
            clip,
            events,
            windowSize,
            sensitivity,
            minIntervalSec,
            yieldEveryFrames
        );

        Debug.Log($"Analisi finita. Colpi trovati: {events.Count}");

        musicSource.clip = clip;
        musicSource.playOnAwake = false;

        // Scheduling startDelay seconds ahead on the DSP clock gives a sample-accurate start;
        // until then songTime is negative and Update spawns nothing.
        dspStartTime = AudioSettings.dspTime + startDelay;
        musicSource.PlayScheduled(dspStartTime);

        eventIndex = 0;
        enemyIndex = 0;
        ready = true;
    }

    private void Update()
    {
        // ready stays false while analysis runs, and for good if Start aborted on a missing
        // reference.
        if (!ready) return;

        double songTime = AudioSettings.dspTime - dspStartTime;
        if (songTime < 0) return;

        // Several enemies can spawn in one frame when several hits fall due at once, for example
        // after a frame hitch.
        while (eventIndex < events.Count &&
               events[eventIndex].hitTime <= songTime + lookAhead)
        {
            SpawnEnemy();
            eventIndex++;
        }
    }

    private void SpawnEnemy()
    {
        GameObject prefabToSpawn;

        if (randomEnemy)
        {
            prefabToSpawn = enemies[Random.Range(0, enemies.Length)];
        }
        else
        {
            prefabToSpawn = enemies[enemyIndex % enemies.Length];
            enemyIndex++;
        }

        // Integer Random.Range excludes the upper bound, so -100..99 gives equal odds to each
        // side.
        int sideRoll = Random.Range(-100, 100);

        int side;
        int sideAngleX;

        if(sideRoll < 0)
        {
            side = -1;
            sideAngleX = 0;
        }
        else
        {
            side = 1;
            sideAngleX = 180;
        }

        Vector3 spawnAngles = spawnPosition.eulerAngles;

        // For side -1 the spawn x is negated; side 1 keeps it but adds 180 degrees of rotation
        // about X.
        Instantiate(
            prefabToSpawn,
            new Vector3(spawnPosition.position.x * side, spawnPosition.position.y, spawnPosition.position.z),
            Quaternion.Euler(spawnAngles.x + sideAngleX, spawnAngles.y, spawnAngles.z)
        );
    }


    /// <summary>
    /// windowSize must be positive, since it divides the sample count; frames holds whole windows
    /// only, so trailing samples shorter than one window are never analysed. Each window's channels
    /// are averaged to mono before the RMS is taken.
    /// </summary>
    private static IEnumerator AnalyzeHitsCoroutine(AudioClip clip,List<RhythmHitEvent> output,int windowSize,float sensitivity,float minIntervalSec,int yieldEveryFrames)
    {
        output.Clear();

        int channels = clip.channels;
        int sampleRate = clip.frequency;
        int totalSamples = clip.samples;

        float[] data = new float[totalSamples * channels];
        clip.GetData(data, 0);

        int hop = windowSize; // niente overlap
        int frames = totalSamples / hop;

        float avg = 0f;
        float avgSmooth = 0.05f;
        float lastHitTime = -999f;

        int yieldCounter = 0;

        for (int f = 0; f < frames; f++)
        {
            int start = f * hop;

            double sumSq = 0.0;
            int count = 0;

            for (int i = 0; i < windowSize; i++)
            {
                int si = start + i;
                if (si >= totalSamples) break;

                int baseIndex = si * channels;

                float mono = 0f;
                for (int c = 0; c < channels; c++)
                    mono += data[baseIndex + c];

                mono /= channels;

                sumSq += mono * mono;
                count++;
            }

            if (count == 0) break;

            float rms = Mathf.Sqrt((float)(sumSq / count));

            // The baseline starts at 0, so the first non-silent window always counts as a hit: avg
            // becomes 0.05 * rms and the threshold 0.08 * rms at sensitivity 1.6.
            avg = Mathf.Lerp(avg, rms, avgSmooth);
            float threshold = avg * sensitivity;

            // Time of the window's first sample: at 44100 Hz with windowSize 1024, frame 10 gives
            // 10240 / 44100 ≈ 0.232 s, and a 0.09 s gap needs at least 4 frames.
            float t = (float)start / sampleRate;

            if (rms > threshold && (t - lastHitTime) >= minIntervalSec)
            {
                RhythmHitEvent ev = new RhythmHitEvent();
                ev.hitTime = t;
                ev.lane = 0;
                ev.type = "kick";

                output.Add(ev);
                lastHitTime = t;
            }

            yieldCounter++;
            // Pauses until the next Unity frame after every yieldEveryFrames windows, so the game
            // keeps running during analysis.
            if (yieldCounter >= yieldEveryFrames)
            {
                yieldCounter = 0;
                yield return null; // non blocca il frame
            }
        }
    }

    [System.Serializable]
    private class RhythmHitEvent
    {
        public float hitTime;
        public int lane;
        public string type;
    }
}
