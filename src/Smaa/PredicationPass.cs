/*
 * Defines a lower-bound inspector attribute and a serializable group of predication settings
 * limited by it and by Range.
 */
using UnityEngine;

namespace Smaa
{
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// Bound kept for inspector code to read; nothing here clamps the value.
        /// </summary>
        public readonly float min;
        public MinAttribute(float min) { this.min = min; }
    }

    /// <summary>
    /// Per-color thresholding predication after 'Practical Morphological Anti-Aliasing'
    /// </summary>
    [System.Serializable]
    public class PredicationPreset
    {
        [Min(0.0001f)]
        public float Threshold = 0.01f;
        [Range(1f, 5f)]
        public float Scale = 2f;
        [Range(0f, 1f)]
        public float Strength = 0.4f;
    }
}
