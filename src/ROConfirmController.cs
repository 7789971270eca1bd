using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One confirm window made by ROWindowsHelper: title, content, a confirm and an optional cancel
/// button. The window is shown through ROWindowsHelper with a dim layer under it, and removed
/// when either button answers.
/// </summary>
public class ROConfirmController : MonoBehaviour
{
    public Text titleText;
    public Text contentText;
    public Button confirmButton;
    public Button cancelButton;

    System.Action<bool> _callback;
    bool _animated;
    bool _showing;

    /// <summary>
    /// animated: pop with the scale and fade animation (on unscaled time, so it also plays while
    /// paused), else show at once.
    /// </summary>
    public void PopConfirmWindow(string title, string content, bool canCancel, System.Action<bool> callback, int layerOrder, bool animated)
    {
        titleText.text = title;
        contentText.text = content;
        cancelButton.gameObject.SetActive(canCancel);
        _callback = callback;
        _animated = animated;
        _showing = true;

        confirmButton.onClick.AddListener(() => ConfirmButtonTapped());
        cancelButton.onClick.AddListener(() => CancelButtonTapped());

        if (animated)
            ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerWithAnimation(transform, layerOrder, true);
        else
            ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(transform, layerOrder);
    }

    public void ConfirmButtonTapped()
    {
        Answer(true);
    }

    public void CancelButtonTapped()
    {
        Answer(false);
    }

    // Only the first answer counts; the window and its dim layer are removed before the callback.
    void Answer(bool confirmed)
    {
        if (!_showing)
        {
            return;
        }
        _showing = false;
        if (_animated)
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerWithAnimation(transform, true, true);
        else
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(transform, true);
        if (_callback != null)
        {
            _callback(confirmed);
        }
    }
}
