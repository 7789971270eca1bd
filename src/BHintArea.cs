using UnityEngine;

/// <summary>
/// Holds references to hint transforms and has no behaviour of its own.
/// </summary>
public class BHintArea : MonoBehaviour
{
    public Transform fourLinesTransform, firstStepTransform, secondStepTransform, secondStep2Transform;
    public Transform hintTarget;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
