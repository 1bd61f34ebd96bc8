// Stand-in for the Unity components the scripts drive without logic of their own (Animator,
// ParticleSystem, Light, TextMeshPro's TextMeshProUGUI). Not Unity: they hold what the scripts set,
// so that the start can print it.
namespace UnityEngine
{
    public class Animator : Component
    {
        /// <summary>The last trigger set, for the printed screen.</summary>
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule { duration = 5f };
        public struct MainModule { public float duration; }
    }

    public class Light : Component
    {
        public float intensity = 1f, range = 10f;
        public Color color = new Color(1f, 1f, 1f);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
