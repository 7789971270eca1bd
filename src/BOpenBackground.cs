/*
 * Starts a coroutine on start that waits sixteen seconds, then fades the UI group fully in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class BOpenBackground : MonoBehaviour {
    public CanvasGroup uiGroup;
    void Start () {
        StartCoroutine (IEStartAnimation ());
    }

    void Update () {

    }
    public IEnumerator IEStartAnimation() {
        yield return new WaitForSeconds (16);
        // DOTween animates the group's alpha to 1 over one second.
        uiGroup.DOFade(1,1);
    }
}
