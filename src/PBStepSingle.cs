/*
 * Builds a vertical column of dots cloned from a prefab under this object, centred on it, and
 * records how many were made.
 */
using UnityEngine;
using System.Collections.Generic;

public class PBStepSingle : MonoBehaviour 
{
	public Transform singleDotPrefab;

	public float intervalY = 0.5f;

	public List<Transform> dots = new List<Transform>();

    public float originalScale = 2f;
	public int numberOfDots =1;

    void Start()
    {
        
    }
    void Update()
    {
	
	}

	public void SetupDots(int num)
	{
		float yOffset = (num -1) * intervalY;
		for (int i =0; i < num; i ++) {
			Transform t = Instantiate (singleDotPrefab);
            t.gameObject.SetActive(true);
			t.SetParent (transform);
			// With num 3 and intervalY 0.5, yOffset is 1, so dots sit at y 0.5, 0 and -0.5.
			t.localPosition = new Vector3 (0, yOffset/2 - i*intervalY, 0);
			t.transform.localScale = Vector3.one*originalScale;
			dots.Add (t);
		}
		numberOfDots = num;
	}
}
