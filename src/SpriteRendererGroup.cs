using UnityEngine;

/// <summary>
/// CanvasGroup's counterpart for sprites: alpha is applied to every SpriteRenderer under this
/// object, inactive ones included.
/// </summary>
public class SpriteRendererGroup : MonoBehaviour
{
    [SerializeField]
    float _alpha = 1f;

    public float alpha {
        get { return _alpha; }
        set {
            _alpha = value;
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
            {
                Color c = sr.color;
                c.a = value;
                sr.color = c;
            }
        }
    }
}
