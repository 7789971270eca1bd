/*
 * Pulses an overlay sprite at random intervals. A countdown drawn from timerMinMax runs each
 * frame, and at zero the overlay snaps to its start scale. DOTween then grows it to full scale and
 * shrinks it back, and a fresh countdown is drawn. Setting stopped halts the countdown.
 */
using UnityEngine;
using DG.Tweening;

public class PBTargetEffect : MonoBehaviour {

    public SpriteRenderer blackOverlay;

    public Vector2 timerMinMax;

    float timer;

    public float scaleUpTime = 0.4f;
    public float scaleDownTime = 0.4f;
    public float targetEmitRate = 1;

    public bool stopped = false;

    public Vector3 fullLocalScale, startLocalScale;

    public ParticleSystem par;

    public SpriteRenderer bottomImage,bottomIconImage, tarTopImage;
    public Color matchedColor, notMatchedColor;
    public int matchState = -1;

    // Use this for initialization
    void Start () {

        
        timer = Random.Range(timerMinMax.x, timerMinMax.y);
        
	}
	
	// Update is called once per frame
	void Update () {

        if (stopped) return;

        // A countdown drawn as zero or less is never decremented, so no pulse ever starts.
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            if(timer <= 0)
            {
                StartAnimation();
                timer = Random.Range(timerMinMax.x, timerMinMax.y);

            }
        }
	
	}

    public void StartAnimation()
    {
        
        blackOverlay.transform.localScale = startLocalScale;
        
        // The shrink is started in OnComplete so it begins only after the grow tween finishes.
        blackOverlay.transform.DOScale(fullLocalScale, scaleUpTime).OnComplete(() => {
            blackOverlay.transform.DOScale(startLocalScale, scaleDownTime);
        });
        
    }
}
