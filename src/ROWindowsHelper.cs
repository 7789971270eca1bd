/*
 * Shows and hides UI windows over dimming black layers through one helper, reached by getInstance.
 * Each show creates a black layer one sorting order below the window and pushes it onto
 * blackLayers. Each dismiss pops and destroys the most recent layer, so windows must be closed
 * innermost first. Windows get Canvas sorting overrides so they draw above their layer. The Pop
 * methods instantiate window prefabs under this object and hand them to ROConfirmController with
 * fixed sorting orders, and PopLoadingWindow returns the loading window's transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ROWindowsHelper : MonoBehaviour
{
    public Transform blackLayerPrefab;
    public Transform confirmWindowPrefab;
    public Transform loadingWindowPrefab;
    public Transform confirmWindowPrefab_noCoins;
    public Transform confirmWindowPrefab_buyDone;
    public Transform confirmWindowPrefab_Fever;
    
    /// <summary>
    /// Set in Awake; null until an instance has woken, and replaced if another instance wakes.
    /// </summary>
    private static ROWindowsHelper me;
    /// <summary>
    /// Stack of live black layers; the last entry is the one DismissLastBlackLayer removes.
    /// </summary>
    List<Transform> blackLayers = new List<Transform>();

	public static ROWindowsHelper getInstance()
    {
        return me;
    }
    
	void Awake()
	{
		me = this;
	}

    // Use this for initialization
    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    // Windows:
     
    public void ShowMenuAndLayBlackLayerWithAnimation(Transform menu, int sortingOrder, bool isIndependentUpdate = false, float blackOpacity = 0.7f)
    {
        // The menu needs a CanvasGroup: alpha starts at 0 and fades to 1 over 0.2 s. With
        // isIndependentUpdate true, DOTween ignores Time.timeScale, so the tween still runs while
        // the game is paused.
        menu.GetComponent<CanvasGroup>().alpha = 0;
        menu.GetComponent<CanvasGroup>().DOFade(1f, 0.2f).SetUpdate(isIndependentUpdate);
        if (menu.GetComponent<ROLayoutAdjuster>())
        {
            ROHelper.ScaleByScreenRatio(menu);
        }
        else
        {
            menu.transform.localScale = Vector3.one;
        }
        // The pop grows from zero to the scale set above, so ROLayoutAdjuster's screen ratio stays.
        Vector3 tempScale = menu.transform.localScale;
        menu.transform.localScale = new Vector3(0, 0, 0);
        menu.transform.DOScale(tempScale, 0.3f).SetEase(Ease.OutBack).SetUpdate(isIndependentUpdate);

        // 改成用CanvasGroup，不然会被PruneInvisibleMeshesByCameraFrustum拔掉
        menu.gameObject.SetActive(true);
        // The layer goes under this helper, not the menu, at sortingOrder - 1; a menu at 50 gets
        // its layer at 49, fading in to blackOpacity.
        getInstance().ShowBlackLayer(this.transform, sortingOrder - 1, true, blackOpacity);

        // The menu needs a Canvas; overriding its sorting lets it draw above its layer whatever
        // the parent canvas order is.
        Canvas c = menu.GetComponent<Canvas>();
        c.overrideSorting = true;
        c.sortingOrder = sortingOrder;
    }

    public void DismissMenuAndLayBlackLayerWithAnimation(Transform menu, bool remove = false, bool isIndependentUpdate = false)
    {
        // The fade and the InBack shrink both take 0.2 s; only the shrink's completion runs the
        // no-animation dismiss, which pops the layer and then hides or destroys the menu.
        menu.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetUpdate(isIndependentUpdate);
        {
            menu.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(isIndependentUpdate).OnComplete(() =>
            {
                DismissMenuAndLayBlackLayerNoAnimation(menu, remove);
            });
        }
    }

    public void ShowMenuAndLayBlackLayerNoAnimation(Transform menu, int sortingOrder)
    {
		// Same layering as the animated show, but the layer uses ShowBlackLayer's defaults: a
		// fade-in to 0.7 opacity.
		menu.gameObject.SetActive(true);
        getInstance().ShowBlackLayer(this.transform, sortingOrder - 1);

        Canvas c = menu.GetComponent<Canvas>();
        c.overrideSorting = true;
        c.sortingOrder = sortingOrder;
    }

    public void DismissMenuAndLayBlackLayerNoAnimation(Transform menu, bool remove = false)
    {
		// Pops the newest layer whichever menu it was shown for, so this pairing holds only when
		// menus close in reverse order of opening.
		DismissLastBlackLayer(true);

        Canvas c = menu.GetComponent<Canvas>();
        // Clearing the override returns the menu to its parent canvas's sort order.
        c.overrideSorting = false;
        if (remove)
		    Destroy(menu.gameObject);
	    else
		    menu.gameObject.SetActive(false);
    }

    public Transform ShowBlackLayer(Transform parent, int sortingOrder, bool animated = true, float alpha = 0.7f)
    {
        // A parent without a RectTransform gets no layer, and nothing is pushed onto the stack.
        if (parent.GetComponent<RectTransform>() == null)
        {
            Debug.Log(@"Unable to pop black layer inside a none UGUI transform");
            return null;
        }
        
        Transform blackLayer = Instantiate(blackLayerPrefab);
        blackLayer.SetParent(parent);

        Canvas bl = blackLayer.GetComponent<Canvas>();
        bl.overrideSorting = true;
        bl.sortingOrder = sortingOrder;
        
        RectTransform rect = blackLayer.GetComponent<RectTransform>();
        // The UI screen size in canvas units; with the 1.06 scale below it overfills the edges so
        // no border shows.
        rect.sizeDelta = ROHelper.uiScreenSize;
        // Anchors the layer at half the parent's size; an 800x600 parent gives (400, 300).
        rect.anchoredPosition = parent.GetComponent<RectTransform>().sizeDelta/2;
        
        Image img = blackLayer.GetComponent<Image>();
        // Pushed before the fade starts, so an immediate dismiss still finds it.
        blackLayers.Add(blackLayer);
        blackLayer.localScale = new Vector3(1.06f, 1.06f, 1f);
        if (animated)
        {
            ROHelper.SetGraphicAlpha(img, 0);
            // SetUpdate(true) runs the fade on unscaled time, so it completes while the game is
            // paused.
            img.DOFade(alpha, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
        }
        return blackLayer;
    }
    
    public void DismissLastBlackLayer(bool animated = true)
    {
        // With an empty stack this only prints a message.
        if (blackLayers.Count > 0)
        {
            Transform bl = blackLayers[blackLayers.Count-1];
            blackLayers.Remove(bl);
    			
            if (animated)
            {
                Image img = bl.GetComponent<Image>();
                // The layer leaves the list at once, but its object is destroyed only after the
                // 0.3 s fade.
                img.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                {
                    Destroy(bl.gameObject);
                });
            }
            else 
            {
                Destroy(bl.gameObject);
            }

        }
        else
        {
            print("no black layer to dismiss");
        }
    }
    
    /// <summary>
    /// Creates a confirm window under this helper at unit scale and lets ROConfirmController show
    /// it at layerOrder, 50 by default, passing the callback through unchanged.
    /// </summary>
    public void PopConfirmWindow(string title, string content, bool canCancel, System.Action<bool> callback, int layerOrder = 50)
    {
        Transform trs = Instantiate(confirmWindowPrefab);
        trs.gameObject.SetActive(true);
        trs.SetParent(transform);
        trs.localScale = new Vector3(1, 1, 1);

        ROConfirmController confirmWindow = trs.GetComponent<ROConfirmController>();
        confirmWindow.PopConfirmWindow(title, content, canCancel, callback, layerOrder, true);
    }
    
    /// <summary>
    /// Same as PopConfirmWindow with the no-coins prefab, fixed order 50 and the last flag false.
    /// </summary>
    public void PopConfirmWindowNoCoins(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform trs = Instantiate(confirmWindowPrefab_noCoins);
        trs.gameObject.SetActive(true);
        trs.SetParent(transform);
        trs.localScale = new Vector3(1, 1, 1);

        ROConfirmController confirmWindow = trs.GetComponent<ROConfirmController>();
        confirmWindow.PopConfirmWindow(title, content, canCancel, callback, 50, false);
    }
    
    /// <summary>
    /// Same with the purchase-done prefab at order 90, above the default confirm order of 50.
    /// </summary>
    public void PopConfirmWindowBuyDone(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform trs = Instantiate(confirmWindowPrefab_buyDone);
        trs.gameObject.SetActive(true);
        trs.SetParent(transform);
        trs.localScale = new Vector3(1, 1, 1);

        ROConfirmController confirmWindow = trs.GetComponent<ROConfirmController>();
        confirmWindow.PopConfirmWindow(title, content, canCancel, callback, 90, true);
    }
    
    /// <summary>
    /// Same with the fever prefab at order 150 and the last flag false.
    /// </summary>
    public void PopConfirmWindowFever(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform trs = Instantiate(confirmWindowPrefab_Fever);
        trs.gameObject.SetActive(true);
        trs.SetParent(transform);
        trs.localScale = new Vector3(1, 1, 1);

        ROConfirmController confirmWindow = trs.GetComponent<ROConfirmController>();
        confirmWindow.PopConfirmWindow(title, content, canCancel, callback, 150, false);
    }

    /// <summary>
    /// Creates the loading window and overwrites its first child Text only when title is non-empty.
    /// It then shows the window at order 150 over a black layer, without a scale-in.
    /// </summary>
    public Transform PopLoadingWindow(string title)
    {
        Transform trs = Instantiate(loadingWindowPrefab);
        Text t = trs.GetComponentInChildren<Text>();
        if (t && title.Length > 0)
        {
            t.text = title;
        }

        trs.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        
        trs.gameObject.SetActive(true);
        trs.SetParent(transform);
        // Scale and, below, local position are reset after SetParent, since SetParent keeps the
        // world transform and can change local values.
        trs.localScale = new Vector3(1, 1, 1);

        SpriteRenderer sr = trs.GetComponentInChildren<SpriteRenderer>();
        // The child SpriteRenderer must exist or this throws. It sorts one above the window at 150.
        sr.sortingOrder = 151;
        
        getInstance().ShowMenuAndLayBlackLayerNoAnimation(trs, 150);
        trs.GetComponent<RectTransform>().localPosition = Vector3.zero;
        
        return trs;

    }
}
