using System;
using UnityEngine;

namespace Tests
{
    // Every test starts from an empty engine (xunit makes a new instance for each test) and builds
    // the objects its scene would hold.
    public abstract class EngineTest
    {
        protected EngineTest() { EngineHost.Reset(); }

        protected static GameObject New(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        protected static T New<T>(string name, Transform parent = null) where T : Component
        {
            return New(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
        }
    }
}
