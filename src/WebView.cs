/*
 * Wraps two natively linked functions that show a web view for a URL and hide it, and forwards a
 * close notice to ShowRoomManager.OnWebViewClosed.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class WebView : MonoBehaviour {

    #region External
    /// <summary>
    /// __Internal binds to symbols linked into the app binary.
    /// </summary>
    [DllImport("__Internal")]
    private static extern bool _showTapjoyWebview(string url);
    [DllImport("__Internal")]
    private static extern void _hideTapjoyWebview();
    #endregion
	
    public static bool ShowTapjoyWebview(string url)
	{
		return _showTapjoyWebview(url);
	}
	
    public static void HideTapjoyWebview()
	{
		_hideTapjoyWebview();
	}

    /// <summary>
    /// The message text is ignored.
    /// </summary>
    public void OnWebViewClosed(string message)
	{
		ShowRoomManager.OnWebViewClosed();
	}	
	
}
