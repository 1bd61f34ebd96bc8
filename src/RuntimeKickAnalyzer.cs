/*
 * Offline loudness-onset detector: the coroutine reads a whole clip and splits it into
 * non-overlapping windows. It records a ChartEvent with lane 0 and type "kick" for each window
 * whose mono RMS exceeds a smoothed baseline times sensitivity, with events at least
 * minIntervalSec apart. It yields periodically so a caller running it as a coroutine keeps
 * rendering frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public static class RuntimeKickAnalyzer
{
    /// <summary>
    /// Analizza il clip e restituisce eventi (hitTime, lane=0, type="kick")
    /// senza bloccare il main thread.
    /// </summary>
    public static IEnumerator AnalyzeKickHitsCoroutine(
        AudioClip clip,
        List<ChartEvent> output,
        int windowSize = 1024,
        float sensitivity = 1.6f,
        float minIntervalSec = 0.09f,
        int yieldEveryFrames = 200)
    {
        // The list is cleared first, so a null clip leaves it empty rather than unchanged.
        output.Clear();

        if (clip == null) yield break;

        int channels = clip.channels;
        int sampleRate = clip.frequency;
        int totalSamplesPerChannel = clip.samples;

        // Leggiamo tutti i campioni interleaved
        float[] data = new float[totalSamplesPerChannel * channels];
        // data is interleaved: sample si of channel c sits at si * channels + c.
        clip.GetData(data, 0);

        int hop = windowSize; // simple non-overlap (puoi fare 75% overlap)
        int frames = totalSamplesPerChannel / hop;

        float avg = 0f;
        float avgSmooth = 0.05f;
        float lastHitTime = -999f;

        int yieldCounter = 0;

        for (int f = 0; f < frames; f++)
        {
            int start = f * hop;

            // RMS su finestra
            double sumSq = 0.0;
            for (int i = 0; i < windowSize; i++)
            {
                int si = start + i;
                if (si >= totalSamplesPerChannel) break;

                int baseIndex = si * channels;

                // media canali
                float mono = 0f;
                for (int c = 0; c < channels; c++)
                    mono += data[baseIndex + c];
                mono /= channels;

                sumSq += mono * mono;
            }

            // Dividing by windowSize matches the samples summed, because frames covers only
            // complete windows.
            float rms = Mathf.Sqrt((float)(sumSq / windowSize));

            // baseline smoothing
            avg = Mathf.Lerp(avg, rms, avgSmooth);
            // With sensitivity 1.6 and avg 0.1, a window needs RMS above 0.16 to count.
            float threshold = avg * sensitivity;

            float t = (float)start / sampleRate;

            if (rms > threshold && (t - lastHitTime) >= minIntervalSec)
            {
                ChartEvent ev = new ChartEvent();
                ev.hitTime = t;
                ev.lane = 0;
                ev.type = "kick";
                output.Add(ev);
                lastHitTime = t;
            }

            // Non bloccare il frame
            yieldCounter++;
            if (yieldCounter >= yieldEveryFrames)
            {
                yieldCounter = 0;
                yield return null;
            }
        }
    }
}
