// Stand-in for the UnityEngine device, input, time and resource API (Unity is not on this machine): only the members the project calls.
// Also the small UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI namespaces.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        // Set by the host each frame.
        public static Touch[] touches = Array.Empty<Touch>();
    }

    public static class Time
    {
        // Both set by EngineHost.RunFrame.
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
    }

    public static class Handheld
    {
        // There is no device: calls are only counted.
        public static int VibrateCount;

        public static void Vibrate() => VibrateCount++;
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) => this.bytes = bytes;

        public byte[] bytes { get; }
    }

    public static class Resources
    {
        // TextAssets come from the first file Assets/Resources/<path>.* under the working directory; null if absent.
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            return files.Length == 0 ? null : (T)(Object)new TextAsset(File.ReadAllBytes(files[0]));
        }
    }

    public enum SystemLanguage
    {
        Chinese, English, French, German, Indonesian, Italian, Japanese, Korean, Portuguese,
        Romanian, Russian, Spanish, Turkish, Ukrainian, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        // From CultureInfo.CurrentUICulture (LANG on Linux), read each time.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh": return ChineseVariant(culture.Name);
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ro": return SystemLanguage.Romanian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "id": return SystemLanguage.Indonesian;
                    case "tr": return SystemLanguage.Turkish;
                    default: return SystemLanguage.English;
                }
            }
        }

        // The script subtag decides first (zh-Hant-...), then the region.
        static SystemLanguage ChineseVariant(string cultureName)
        {
            string[] parts = cultureName.Split('-');
            bool Has(params string[] tags) => Array.Exists(parts, p => Array.IndexOf(tags, p) >= 0);
            if (Has("Hans"))
            {
                return SystemLanguage.ChineseSimplified;
            }
            if (Has("Hant", "TW", "HK", "MO"))
            {
                return SystemLanguage.ChineseTraditional;
            }
            return Has("CN", "SG") ? SystemLanguage.ChineseSimplified : SystemLanguage.Chinese;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // Nothing is drawn here, so no UI is ever under a finger.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
