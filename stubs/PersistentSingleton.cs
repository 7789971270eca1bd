// Stands in for the PersistentSingleton<T> base class the game took from outside src/ (base of
// RONativeBridge): one live T kept across level loads, found in the scene or created on demand.
using UnityEngine;

public class PersistentSingleton<T> : MonoBehaviour where T : Component
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    // The first instance keeps itself across loads; a later one (e.g. from a new scene) destroys itself.
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
