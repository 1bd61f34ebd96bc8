using UnityEngine;
using UnityEngine.Rendering;
/// <summary>
/// A named clip with volume and pitch, each restricted to 0..1 in the inspector.
/// </summary>
[System.Serializable]
public class Sound 
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)] public float volume;
    [Range(0f, 1f)] public float pitch;
}


/// <summary>
/// Holds the sound list set in the inspector; nothing here plays them.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
