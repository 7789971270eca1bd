/*
 * Builds modal pop-up windows from prefabs loaded through Resources and allows only one on screen
 * at a time. Each static factory instantiates a prefab, takes its ROPopoutController and calls
 * Setup. Setup either shows the window at once or hides it and queues it in the shared
 * pendingPopouts list until the static isShowingPopout flag clears. Show picks the visible buttons
 * from the alert type and plays an in-animation. A tap runs the caller's action and may start
 * Dismiss, and message-type pop-ups dismiss themselves after a delay that grows with text length.
 * Dismiss plays the matching out-animation, clears the flag and then deactivates or destroys the
 * object, which lets the next queued pop-up show.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using DG.Tweening;
using System;


public class ROPopoutController : MonoBehaviour
{
	/// <summary>
	/// Prefab path used by CreatePopoutAlert when the style is not "con"; it is read only on the
	/// first such call, because the loaded prefab is then cached in popout1.
	/// </summary>
	public static string popoutPrefabName = "Windows/PopoutConfirm";

    /// <summary>
    /// FIFO queue shared by all instances: a pop-up created while another is showing is appended
    /// here and waits in WaitTillShow until it reaches the front.
    /// </summary>
    public static List<ROPopoutController> pendingPopouts = new List<ROPopoutController>();
    /// <summary>
    /// True from the moment a pop-up's Show runs until its Dismiss finishes or it is destroyed
    /// without dismissing; Setup checks it to choose between showing and queuing.
    /// </summary>
    public static bool isShowingPopout = false;

	/// <summary>
	/// Prefab caches filled on first use: popout1 for the default style, popout2 for "con" and
	/// popoutMessage for CreatePopoutMessage; later calls reuse them without loading again.
	/// </summary>
	public static UnityEngine.Object popout1 = null;
	public static UnityEngine.Object popout2 = null;
    public static UnityEngine.Object popoutMessage = null;
    /// <summary>
    /// With this off, a tap only runs the action and the window stays until Dismiss is started
    /// elsewhere.
    /// </summary>
    public bool dismissAfterTapButton = true;
    /// <summary>
    /// When set, _isDoingAction lets only the first tap on an instance reach the action, since this
    /// class never clears it.
    /// </summary>
    public bool preventMultipleTaps = true;
    public bool autoResizeText = true;

    /// <summary>
    /// Deactivated while the pop-up waits in the queue and activated again by Show.
    /// </summary>
    public Canvas rootCanvas;
	public CanvasGroup alertWindow;
	public Image blackLayer;

	public Text titleText;
	public Text messageText;

	public Button confirmButton;
    public Button cancelButton;
	public Button okayButton;

    /// <summary>
    /// When set, Dismiss only deactivates the object, so it is not destroyed and OnDestroy does not
    /// run.
    /// </summary>
    public bool deactiveWhenDismiss;
    /// <summary>
    /// Called with this controller and OnConfirm or OnCancel when a button is tapped; may be null.
    /// </summary>
    public System.Action<ROPopoutController, PopoutWindowAlertActionType> _action;

	public string _title;
    public string _message;
    public PopoutWindowAlertType _type;

    /// <summary>
    /// Creates a self-dismissing message with an empty title and the fade animation, using the
    /// prefab cached in popoutMessage.
    /// </summary>
    public static ROPopoutController CreatePopoutMessage( string message, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null) {
		string tprefabName = ROPopoutController.popoutPrefabName;
        UnityEngine.Object prefab = null;
		tprefabName = "Windows/PopoutConfirm";
        if ( popoutMessage == null) {
            Debug.Log("loading popout file "+tprefabName);
			popoutMessage = UnityEngine.Resources.Load( tprefabName);
			DontDestroyOnLoad(popoutMessage);
        }
        prefab = popoutMessage;		//按需取出资源文件

        UnityEngine.Debug.Log("loading file "+tprefabName);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

        ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();
        controller.Setup( "", message, PopoutWindowAlertType.MessageDismissWithDelay, PopoutWindowAnimType.NormalFadeInAndOut, action);
		// Clearing the flag after Setup means a message that Show displayed at once does not make
		// later pop-ups queue behind it.
		isShowingPopout = false;
        return controller;
    }

	/// <summary>
	/// Loads the prefab from the given path on every call without caching; if Resources.Load finds
	/// nothing, Instantiate receives null and fails.
	/// </summary>
	public static ROPopoutController CreatePopoutAlertByFile( string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "RORes/Windows/PopoutConfirm") {
		UnityEngine.Object prefab = null;

		prefab = UnityEngine.Resources.Load( file);
		UnityEngine.Debug.Log("loading file "+file);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

		ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup( title, message, type, PopoutWindowAnimType.NormalFadeInAndOut, action);		//默认是显示弹出框
        return controller;
	}

	/// <summary>
	/// Picks the prefab by style: "con" uses a fixed path cached in popout2, and any other value
	/// uses popoutPrefabName cached in popout1.
	/// </summary>
	public static ROPopoutController CreatePopoutAlert( string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string style = "" ) {
		string tprefabName = ROPopoutController.popoutPrefabName;
		UnityEngine.Object prefab = null;
		if( style == "con") {
			tprefabName = "Windows/PopoutConfirm";
			if ( popout2 == null) {
				Debug.Log("loading popout file "+tprefabName);
				popout2 = UnityEngine.Resources.Load( tprefabName);
				DontDestroyOnLoad(popout2);
			}
			prefab = popout2;
		} else {
			if ( popout1 == null) {
				Debug.Log("loading popout file "+tprefabName);
				popout1 = UnityEngine.Resources.Load( tprefabName);
				DontDestroyOnLoad(popout1);
			}
			prefab = popout1;
		}

		UnityEngine.Debug.Log("loading file "+tprefabName);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

		ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();
        controller.Setup( title, message, type, PopoutWindowAnimType.NormalFadeInAndOut, action);
        return controller;
    }

	/// <summary>
	/// The rate, hint and quit factories follow the same uncached load-and-setup pattern with the
	/// fade animation and differ only in their default prefab path.
	/// </summary>
	public static ROPopoutController CreateRatePopoutAlert( string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmRate") {
		UnityEngine.Object prefab = null;

		prefab = UnityEngine.Resources.Load( file);
		UnityEngine.Debug.Log("loading file "+file);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

		ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup( title, message, type, PopoutWindowAnimType.NormalFadeInAndOut, action);		//默认是显示弹出框
        return controller;
	}


	public static ROPopoutController CreateHintPopoutAlert( string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmBack") {
		UnityEngine.Object prefab = null;

		Debug.Log(title);
		prefab = UnityEngine.Resources.Load( file);
		UnityEngine.Debug.Log("loading file "+file);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

		ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup( title, message, type, PopoutWindowAnimType.NormalFadeInAndOut, action);		//默认是显示弹出框
        return controller;
	}


	public static ROPopoutController CreateQuitPopoutAlert( string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmQuit") {
        UnityEngine.Object prefab = null;

        Debug.Log(title);
        prefab = UnityEngine.Resources.Load(file);
        UnityEngine.Debug.Log("loading file " + file);
        GameObject gameObj = GameObject.Instantiate(prefab) as GameObject;

        ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup(title, message, type, PopoutWindowAnimType.NormalFadeInAndOut, action);		//默认是显示弹出框
        return controller;
    }

    /// <summary>
    /// The purchase, purchase-success and watch-video factories differ from the ones above in their
    /// default prefab and in using the slide-from-bottom animation.
    /// </summary>
    public static ROPopoutController CreatePurchasePopoutAlert(string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmPurchase") {
      	UnityEngine.Object prefab = null;
       
		prefab = UnityEngine.Resources.Load( file);
		UnityEngine.Debug.Log("loading file "+file);
		GameObject gameObj = GameObject.Instantiate( prefab) as GameObject;

		ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup( title, message, type, PopoutWindowAnimType.ShowFromBottomHideToBottom, action);		//默认是显示弹出框
        return controller;
	}

    public static ROPopoutController CreatePurchaseSuccessPopoutAlert(string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmUpgradeSuccess") {
        UnityEngine.Object prefab = null;

        prefab = UnityEngine.Resources.Load(file);
        UnityEngine.Debug.Log("loading file " + file);
        GameObject gameObj = GameObject.Instantiate(prefab) as GameObject;

        ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup(title, message, type, PopoutWindowAnimType.ShowFromBottomHideToBottom, action);		//默认是显示弹出框
        return controller;
    }

    public static ROPopoutController CreateWatchVideoPopoutAlert(string title, string message, PopoutWindowAlertType type, System.Action<ROPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirmWatchVideo") {
        UnityEngine.Object prefab = null;

        prefab = UnityEngine.Resources.Load(file);
        UnityEngine.Debug.Log("loading file " + file);
        GameObject gameObj = GameObject.Instantiate(prefab) as GameObject;

        ROPopoutController controller = gameObj.GetComponent<ROPopoutController>();

        controller.Setup(title, message, type, PopoutWindowAnimType.ShowFromBottomHideToBottom, action);		//默认是显示弹出框

        return controller;
    }

    /// <summary>
    /// Chooses which buttons Show leaves active and whether the pop-up dismisses itself.
    /// </summary>
    public enum PopoutWindowAlertType
    {
        /// <summary>
        /// No buttons; Show schedules an automatic Dismiss after a delay based on message length.
        /// </summary>
        MessageDismissWithDelay,
        /// <summary>
        /// Only the okay button stays active.
        /// </summary>
        ConfrimMessage,
        /// <summary>
        /// Confirm and cancel stay active; okay is hidden.
        /// </summary>
        ConfrimOrCancel,
    }

    /// <summary>
    /// Passed to _action; the taps in this class send OnConfirm or OnCancel.
    /// </summary>
    public enum PopoutWindowAlertActionType
    {
        OnDismiss,
        OnConfirm,
        OnCancel,
    }

    public PopoutWindowAnimType _animType;

    /// <summary>
    /// ShowFromLeftHideToLeft has no branch of its own and plays the same fade as
    /// NormalFadeInAndOut in both Show and Dismiss.
    /// </summary>
    public enum PopoutWindowAnimType
    {
        NormalFadeInAndOut,
        ShowFromBottomHideToBottom,
        ShowFromLeftHideToLeft,
    }


    /// <summary>
    /// Tap guard used by ButtonTappedWithAction when preventMultipleTaps is on.
    /// </summary>
    public bool _isDoingAction = false;
    /// <summary>
    /// Set at the end of Dismiss so that OnDestroy can tell a normal dismissal from a pop-up
    /// removed while still on screen.
    /// </summary>
    bool _isDismissed = false;

    /// <summary>
    /// Stores the content, fills the texts and then shows or queues; a null title keeps the
    /// prefab's title text, while the message is always written.
    /// </summary>
    public void Setup(string title, string message, PopoutWindowAlertType type, PopoutWindowAnimType animType, System.Action<ROPopoutController, PopoutWindowAlertActionType> action)
    {
        _title = title;
        _message = message;
        _type = type;
        _animType = animType;
        _action = action;

		if( _title != null)
        	titleText.text = _title;
        messageText.text = _message;

		if( isShowingPopout == false) {
			Show();
		} else {
			// Hidden until its turn; WaitTillShow runs as a coroutine on this component and calls
			// Show when the pop-up reaches the front of the queue.
			rootCanvas.gameObject.SetActive(false);
            pendingPopouts.Add(this);
			StartCoroutine(WaitTillShow());
		}
    }

    public void OnGameControllerLostFocus()
    {
    }

    public void Show()
    {
        rootCanvas.gameObject.SetActive(true);

        // Buttons are only switched off here, so those a type keeps appear as the prefab has them.
        if (_type == PopoutWindowAlertType.MessageDismissWithDelay)
        {
            okayButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            confirmButton.gameObject.SetActive(false);
        }
        else if (_type == PopoutWindowAlertType.ConfrimMessage)
        {
            cancelButton.gameObject.SetActive(false);
            confirmButton.gameObject.SetActive(false);
        }

        if (_type == PopoutWindowAlertType.ConfrimOrCancel)
        {
            okayButton.gameObject.SetActive(false);
        }

        // Set before the animation starts, so a pop-up created during the in-animation is queued.
        isShowingPopout = true;

        if (_animType == PopoutWindowAnimType.NormalFadeInAndOut)
        {
            blackLayer.color = new Color(0, 0, 0, 0);
            // The second argument makes the tween independent of Time.timeScale, so the animation
            // plays even while the game is paused.
            blackLayer.DOFade(0.6f, 0.2f).SetUpdate(UpdateType.Normal, true);
            alertWindow.alpha = 0;
            alertWindow.DOFade(1, 0.3f).SetUpdate(UpdateType.Normal, true);
        }
        else if (_animType == PopoutWindowAnimType.ShowFromBottomHideToBottom)
        {
			blackLayer.color = new Color(0, 0, 0, 0);
			blackLayer.DOFade(0.6f, 0.2f).SetUpdate(UpdateType.Normal, true);
			alertWindow.alpha = 1;

			Vector3 tpos = alertWindow.transform.localPosition;
			// The window starts two screen heights below its layout position and slides back over
			// 0.6 s with an overshoot (OutBack).
			Vector3 tsrcPos = alertWindow.transform.localPosition - new Vector3( 0, Screen.height * 2, 0);
			alertWindow.transform.localPosition = tsrcPos;
			alertWindow.transform.DOLocalMove( tpos, 0.6f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
        }
        else
        {
            blackLayer.color = new Color(0, 0, 0, 0);
            blackLayer.DOFade(0.6f, 0.2f).SetUpdate(UpdateType.Normal, true);
            alertWindow.alpha = 0;
            alertWindow.DOFade(1, 0.3f).SetUpdate(UpdateType.Normal, true);
        }

        if (_type == PopoutWindowAlertType.MessageDismissWithDelay)
        {
            // Stay time is 2 seconds per 40 characters plus 0.6: a 20-character message stays
            // 20/40*2+0.6 = 1.6 s and an 80-character one 4.6 s. A null message throws here.
            float stayTime = _message.Length / 40.0f * 2 + 0.6f;
            StartCoroutine(IEWaitAndDismiss(stayTime));
        }
    }

    public IEnumerator WaitTillShow()
    {
        // Waits while any pop-up is showing or the front of the queue is another pop-up; the
        // message comparison is only reached when the front is this pop-up, and then it always
        // matches.
        while (isShowingPopout || (pendingPopouts.Count > 0 && (pendingPopouts[0] != this || !pendingPopouts[0]._message.Equals(_message))))
        {
            // A front entry that compares equal to null is a destroyed pop-up that will never show
            // or clear the flag, so the flag is reset and all such entries are dropped to keep the
            // queue moving.
            if (pendingPopouts.Count > 0 && pendingPopouts[0] == null)
            {
                isShowingPopout = false;
                pendingPopouts.RemoveAll(x => x == null);
            }
            yield return null;
        }
        // Leaving the queue before Show keeps OnDestroy from treating this pop-up as still
        // waiting.
        pendingPopouts.Remove(this);
        Show();
    }

    public IEnumerator IEWaitAndDismiss(float time)
    {
        yield return CoroutineUtil.WaitForRealSeconds(time);
        // Dismiss is a coroutine, so it has to be started rather than called.
        StartCoroutine(Dismiss());
    }

    public IEnumerator Dismiss()
    {
        // Each branch waits as long as its tweens run: 0.1 + 0.3 = 0.4 s for the fades and 0.6 s
        // for the slide.
        if (_animType == PopoutWindowAnimType.NormalFadeInAndOut)
        {
            alertWindow.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
            yield return CoroutineUtil.WaitForRealSeconds(0.1f);
            blackLayer.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
            yield return CoroutineUtil.WaitForRealSeconds(0.3f);
        }
        else if (_animType == PopoutWindowAnimType.ShowFromBottomHideToBottom)
        {
			// Moves the window two screen heights down from its current position, mirroring the
			// offset used in Show, with an InBack ease.
			Vector3 toPos = alertWindow.transform.localPosition - new Vector3( 0, Screen.height * 2, 0);
			alertWindow.transform.DOLocalMove( toPos, 0.6f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);

            yield return CoroutineUtil.WaitForRealSeconds( 0.6f);
        }
        else
        {
            alertWindow.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
            yield return CoroutineUtil.WaitForRealSeconds(0.1f);
            blackLayer.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
            yield return CoroutineUtil.WaitForRealSeconds(0.3f);
        }

        // The flag is cleared only after the out-animation, so the next queued pop-up never
        // overlaps this one. OnDestroy then leaves it to the pop-up that may show next.
        isShowingPopout = false;
        _isDismissed = true;

        if (deactiveWhenDismiss)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ConfirmTapped()
    {
        ButtonTappedWithAction(PopoutWindowAlertActionType.OnConfirm);
    }

    public void CancelTapped()
    {
        ButtonTappedWithAction(PopoutWindowAlertActionType.OnCancel);
    }

    /// <summary>
    /// The action runs before Dismiss starts, so the callback sees the window still on screen and
    /// the flag still set.
    /// </summary>
    public void ButtonTappedWithAction(PopoutWindowAlertActionType type)
    {
        if (preventMultipleTaps)
        {
            if (_isDoingAction)
            {
                return;
            }
            _isDoingAction = true;
        }
        if (_action != null)
        {
            _action(this, type);
        }
        if (dismissAfterTapButton)
        {
            StartCoroutine(Dismiss());
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A destroyed pop-up that is still queued leaves the flag alone, because another pop-up is on
    /// screen. Its null entry is removed later by WaitTillShow. So does one already dismissed,
    /// since Dismiss cleared the flag itself.
    /// </summary>
    void OnDestroy()
    {
        // Reached when the pop-up was on screen and is destroyed without Dismiss, for example when
        // its scene unloads; the flag is released so queued pop-ups can show.
        if (!pendingPopouts.Contains(this) && !_isDismissed)
        {
			isShowingPopout = false;
        }
    }
}
