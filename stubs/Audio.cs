// Stand-in for Unity's audio (AudioClip, AudioSource, AudioSettings, AudioListener, FFTWindow). Not
// Unity: clips hold their samples, sources play on the player loop's clock and the spectrum is the real
// one of the clip's samples; nothing is heard.
using System;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data;
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        /// <summary>Copies interleaved samples in, from the sample frame offsetSamples on.</summary>
        public void SetData(float[] values, int offsetSamples) =>
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));

        /// <summary>Copies interleaved samples out, from the sample frame offsetSamples on.</summary>
        public void GetData(float[] values, int offsetSamples) =>
            Array.Copy(data, offsetSamples * channels, values, 0, Math.Min(values.Length, data.Length - offsetSamples * channels));

        internal float Sample(double seconds, int channel)
        {
            int frame = (int)Math.Floor(seconds * frequency);
            return frame >= 0 && frame < samples ? data[frame * channels + channel] : 0f;
        }
    }

    /// <summary>The only window the scripts ask for.</summary>
    public enum FFTWindow { BlackmanHarris }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake;
        double? scheduledAt;

        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public void Play()
        {
            scheduledAt = null;
            time = 0f;
            isPlaying = clip != null;
        }

        /// <summary>Starts playing when AudioSettings.dspTime reaches the given time.</summary>
        public void PlayScheduled(double dspStart) => scheduledAt = dspStart;

        internal void Tick(float dt)
        {
            if (scheduledAt is double start && AudioSettings.dspTime >= start)
            {
                Play();
                time = (float)(AudioSettings.dspTime - start);
            }
            else if (isPlaying && !AudioListener.pause) time += dt;
            if (isPlaying && time >= clip.length)
            {
                isPlaying = false;
                time = 0f;
            }
        }

        /// <summary>
        /// The magnitude spectrum of the clip's samples around the play position, taken at the output rate:
        /// bin i of n stands for i * outputSampleRate / 2 / n Hz.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length, size = 2 * n, rate = AudioSettings.outputSampleRate;
            var buffer = new Complex[size];
            for (int k = 0; k < size && isPlaying; k++)
            {
                double blackmanHarris = 0.35875 - 0.48829 * Math.Cos(2 * Math.PI * k / (size - 1))
                    + 0.14128 * Math.Cos(4 * Math.PI * k / (size - 1)) - 0.01168 * Math.Cos(6 * Math.PI * k / (size - 1));
                buffer[k] = clip.Sample(time + (double)(k - n) / rate, channel) * blackmanHarris;
            }
            Fourier.Forward(buffer, FourierOptions.NoScaling);
            for (int i = 0; i < n; i++) samples[i] = (float)(buffer[i].Magnitude / n);
        }
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
        public static int outputSampleRate => 48000;
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
