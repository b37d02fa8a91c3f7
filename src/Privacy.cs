/*
 * Shows the privacy page in a web view on its own GameObject, with a checkbox button that flips a
 * flag and its sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Privacy : MonoBehaviour 
{
    [SerializeField] private UISprite mCheckbox;

    private bool mIsCheck;
    private WebViewObject mWebViewObject;
    
    private void Awake()
    {
        mIsCheck = false;

        mWebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        mWebViewObject.Init((msg) => {
            Util.Log(string.Format("CallFromJS[{0}]", msg));
        });
        // Leaves a 60-unit strip uncovered at the bottom of the screen.
        mWebViewObject.SetMargins(0, 0, 0, 60);
        mWebViewObject.LoadURL(WebManager.GetURL(WebManager.eTYPE.privacy));
        mWebViewObject.SetVisibility(true);
    }

    void ClickCheckbox()
    {
        mIsCheck ^= true;

        if (mIsCheck)
            mCheckbox.spriteName = "button_check_on";
        else
            mCheckbox.spriteName = "button_check_off";
    }

    void CloseWebView()
    {
        // Destroying the GameObject created in Awake removes the web view with it.
        Destroy(mWebViewObject.gameObject);
    }
}
