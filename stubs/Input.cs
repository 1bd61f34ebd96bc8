// Stand-in for Unity's Input System package (InputSystem.actions, InputActionAsset, InputAction,
// InputActionReference). Not Unity: the asset is read from the project's .inputactions JSON, and a key
// typed to the start performs the actions bound to it.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        /// <summary>The project-wide actions.</summary>
        public static InputActionAsset actions { get; set; }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputAction> list = new List<InputAction>();

        /// <summary>Reads the maps, actions and keyboard bindings of an .inputactions file.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using JsonDocument document = JsonDocument.Parse(json);
            foreach (JsonElement map in document.RootElement.GetProperty("maps").EnumerateArray())
            {
                foreach (JsonElement action in map.GetProperty("actions").EnumerateArray())
                    asset.list.Add(new InputAction { name = action.GetProperty("name").GetString() });
                foreach (JsonElement binding in map.GetProperty("bindings").EnumerateArray())
                    asset.FindAction(binding.GetProperty("action").GetString())
                        .keys.Add(binding.GetProperty("path").GetString().Replace("<Keyboard>/", ""));
            }
            return asset;
        }

        public InputAction FindAction(string actionNameOrId) => list.Find(a => a.name == actionNameOrId);

        /// <summary>Performs every action bound to the key; it counts as performed in the coming frame.</summary>
        public bool Press(string key)
        {
            bool bound = false;
            foreach (InputAction action in list)
                if (action.keys.Contains(key))
                {
                    action.Perform();
                    bound = true;
                }
            return bound;
        }
    }

    public class InputAction
    {
        internal readonly List<string> keys = new List<string>();
        int performedFrame = -1;

        public string name { get; internal set; }
        public event Action<CallbackContext> performed;

        public bool WasPerformedThisFrame() => performedFrame == Time.frameCount;

        internal void Perform()
        {
            performedFrame = Time.frameCount + 1;
            performed?.Invoke(new CallbackContext());
        }

        public struct CallbackContext { }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }
}
