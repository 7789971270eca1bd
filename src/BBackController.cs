/*
 * Handles a back action by calling MenuButtonTapped on the BUIController found at Root/UIRoot.
 */
using UnityEngine;

public class BBackController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
    public void backToHomePage()
    {
        Debug.Log("back");
        GameObject.Find("Root/UIRoot").GetComponent<BUIController>().MenuButtonTapped();
    }
}
