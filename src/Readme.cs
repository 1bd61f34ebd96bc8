/*
 * Asset holding an icon, a title and sections, each with a heading, body text and link fields.
 */
using UnityEngine;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;

    [System.Serializable]
    public class Section
    {
        public string heading;
        public string text;
        public string linkText;
        public string url;
    }

    public Section[] sections;
    public bool loadedLayout;
}
