/*
 * Coroutine that waits the given seconds of real time, so it keeps counting while Time.timeScale
 * is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtil {
    public static IEnumerator WaitForRealSeconds(float time) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time) {
            yield return null;
        }
    }
}
