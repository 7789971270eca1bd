/*
 * Resets the "login" preference and, after one second, loads the "Splash" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmptySceneForPreloading : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine (GotoNextScene ());
		// StartCoroutine returns at the coroutine's first wait, so this preference is written
		// before the scene changes.
		PlayerPrefs.SetInt ("login", 0);
	}
	
	public IEnumerator GotoNextScene() {
		yield return new WaitForSeconds (1f);
		Application.LoadLevel("Splash");
	}
}
