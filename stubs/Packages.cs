// Stands in for the small outside packages the scripts use: Lean Localization, TextMesh Pro,
// Colorful FX, 2D Toolkit and MiniJSON. Each section below says what it replaces.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

// ---- Lean Localization: the current language, a static string ("English" until set).
namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        public static string CurrentLanguage { get; set; } = "English";
    }
}

// ---- TextMesh Pro: the text component, holding its font size (drawing is not simulated).
namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public float fontSize { get; set; } = 36;
    }

    public class TextMeshPro : TMP_Text { }
}

// ---- Colorful FX: camera image effects; only their settings (fields) exist, no image is processed.
namespace Colorful
{
    public class AnalogTV : MonoBehaviour
    {
        public float CubicDistortion;
    }

    public class ChromaticAberration : MonoBehaviour
    {
        public float RedRefraction = 1f, GreenRefraction = 1f, BlueRefraction = 1f;
    }

    public class Vintage : MonoBehaviour
    {
        public enum InstragramFilter { F1977, Amaro }
    }

    public class VintageFast : MonoBehaviour
    {
        public Vintage.InstragramFilter Filter;
        public float Amount;
    }
}

// ---- 2D Toolkit (global namespace): a sliced sprite's size and tint, and a button's message target.
public class tk2dSlicedSprite : MonoBehaviour
{
    public Vector2 dimensions;
    public Color color = Color.white;
}

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
}

// ---- MiniJSON: Json.Deserialize gives Dictionary<string, object>, List<object>, string, long, double,
// bool or null; System.Text.Json does the parsing. Null on bad input.
namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
