using UnityEngine;
public class RONativeBridge : PersistentSingleton<RONativeBridge>
{
    /// <summary>
    /// Holds the current Android activity; every call below fetches it again before use.
    /// </summary>
    private static AndroidJavaObject _uniRateInterface;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns an empty string in every case, whether or not it runs in the editor.
    /// </summary>
    public string CallFromUnity(string function, string param = "")
    {
        if (Application.isEditor)
        {
            return string.Empty;
        }
        return string.Empty;
    }
    public void shareToAndroid(string msg, string title, string imgPath)
    {
        // The activity must define a matching Java method, or the call fails at runtime.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _uniRateInterface.Call("ShareApp", (object)msg, (object)title, (object)imgPath);
    }

    public void checkIfPurchase(string productId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _uniRateInterface.Call("GetPurchases", (object)productId);
    }

    /// <summary>
    /// Only the id "menu" is passed on to onPay; every other id sends null.
    /// </summary>
    public void buyProduct(string productId)
    {
        if (productId == "menu")
        {
            onPay("menu");
            return;
        }
        onPay(null);
    }

    public void getProductPrice(string productId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _uniRateInterface.Call("GetProductPrice", (object)productId);
    }
    public void onPay(string str)
    {
        // The saved "login" flag must equal 1 to start a payment; otherwise login is requested and
        // the payment is not retried.
        if (PlayerPrefs.GetInt("login", 0) == 1)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
            _uniRateInterface.Call("onPay", str);
        }
        else
        {
            Login();
        }
    }
    public void Login()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _uniRateInterface.Call("login");
    }
    public void showExit()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _uniRateInterface = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _uniRateInterface.Call("showExit");
    }
}
