/*
 * On load, saves the current time under the "notice" key while the checkbox flag is set, then
 * opens the attendance gift scene or the main scene depending on the user data; the checkbox
 * button flips that flag and its sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Notice : MonoBehaviour
{
    [SerializeField] private UISprite mCheckbox;

    private const string STR_KEY = "notice";

    private bool mIsQuit;
    private bool mIsCheck;
    private WebViewObject mWebViewObject;

    #region FUNC_UNITY_EVENT

    void Awake()
    {
        // Starts checked, so the CloseWebView call in Awake always saves the time.
        mIsCheck = true;

        CloseWebView();
    }

    void OnApplicationQuit()
    {
        mIsQuit = true;
    }

    void OnDestroy()
    {
        if (!mIsQuit)
        {   
            Destroy(mWebViewObject);
        }
    }

    #endregion

    #region FUNC_BUTTON_EVENT

    void ClickCheckbox()
    {
        mIsCheck ^= true;

        if (mIsCheck)
            mCheckbox.spriteName = "button_check_on";
        else
            mCheckbox.spriteName = "button_check_off";
    }

    #endregion

    #region FUNC:WEBVIEWS

    void CloseWebView()
    {
        if (mIsCheck)
        {
            Util.SaveCurrTime(STR_KEY);
        }

        if (AppGameData.mInfoUser.is_receive_attendace_gift)
            SceneManager.LoadScene("AttendanceGift");
        else
            SceneManager.LoadScene("Main");
    }

    #endregion
}
