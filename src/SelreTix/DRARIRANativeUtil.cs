/*
 * Static facade over an Android Java plugin that reads phone, locale and version data and shows
 * toasts, dialogs, progress indicators and local notifications. The static constructor sets up the
 * plugin with the current activity and creates a persistent GameObject carrying this component;
 * its public instance methods take string results such as dialog button clicks. Plugin calls are
 * made only on Android, and elsewhere the getters return fixed defaults. Dialog results flow
 * through one stored callback, and a flag set by SetHideSystemUI makes a regain of focus hide the
 * system UI again.
 */
using UnityEngine;
using System;
using SelreTix;

namespace SelreTix
{
    public class DRARIRANativeUtil : MonoBehaviour
    {
        private static DRARIRANativeUtil mInst;                //!< 실제 핸들
        
        private static bool mIsHideSystemUI;
        private static System.Action<int> mDialogCallback;
        private static AndroidJavaObject mPlugin;

        /// <summary>
        /// Runs once, before the first use of any static member. On Android it passes the current
        /// activity and the string "DRARIRANativeUtil", the same name as the GameObject created
        /// below, to the plugin's Init. AddComponent runs Awake at once, which sets mInst and makes
        /// the object persist.
        /// </summary>
        static DRARIRANativeUtil()
        {
            mIsHideSystemUI = false;

            if (mPlugin == null && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass _class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject _activity = _class.GetStatic<AndroidJavaObject>("currentActivity");

                mPlugin = new AndroidJavaClass("net.selretix.plugin.DRARIRANativeUtil");
                mPlugin.CallStatic("Init", new object[] { _activity, "DRARIRANativeUtil" });
            }

            if (mInst == null)
            {
                GameObject _go = new GameObject("DRARIRANativeUtil");
                mInst = _go.AddComponent<DRARIRANativeUtil>();
            }            
        }

        #region FUNC::UNITY_LIFE_CYCLE

        void Awake()
        {
            mInst = this;

            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Hides the system UI again after each regain of focus while the flag is set.
        /// </summary>
        void OnApplicationFocus(bool _focusStatus)
        {
            if (_focusStatus && mIsHideSystemUI)
            {
                HideSystemUI();
            }
        }        

        #endregion

        #region FUNC::PHONE

        /// <summary>
        /// Returns an empty string off Android; on Android it returns whatever the plugin gives.
        /// </summary>
        public static string GetPhoneNumber()
        {
            string _num = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                _num = mPlugin.CallStatic<string>("GetPhoneNumber");
            }

            return _num;
        }

        /// <summary>
        /// Off Android, or when the plugin returns null or empty, the result is "EN_US"; results
        /// are upper-cased, so "en_us" becomes "EN_US".
        /// </summary>
        public static string GetSystemLanguage()
        {
            string _lang = "EN_US";
            if (Application.platform == RuntimePlatform.Android)
            {
                _lang = mPlugin.CallStatic<string>("GetSystemLanguage");
                Util.Log("DRARIRANativeUtil GetSystemLanguage = " + _lang);

                if (string.IsNullOrEmpty(_lang) &&
                    string.IsNullOrEmpty(_lang))
                {
                    _lang = "EN_US";
                }
            }

            return _lang.ToUpper();
        }

        /// <summary>
        /// Follows the same pattern as GetSystemLanguage, with "USA" as the fallback.
        /// </summary>
        public static string GetSystemCountry()
        {
            string _cntry = "USA";
            if (Application.platform == RuntimePlatform.Android)
            {
                _cntry = mPlugin.CallStatic<string>("GetSystemCountry");
                Util.Log("GetSystemCountry = " + _cntry);

                if (string.IsNullOrEmpty(_cntry) &&
                    string.IsNullOrEmpty(_cntry))
                {
                    _cntry = "USA";
                }
            }

            return _cntry.ToUpper();
        }

        /// <summary>
        /// Tries the SIM country, then the network country, then "US"; for example, an empty SIM
        /// code and the network code "kr" give "KR".
        /// </summary>
        public static string GetCountryCode()
        {
            string _cntry = "US";
            if (Application.platform == RuntimePlatform.Android)
            {
                _cntry = mPlugin.CallStatic<string>("GetSimCountryCode");
                if (string.IsNullOrEmpty(_cntry))
                {
                    _cntry = mPlugin.CallStatic<string>("GetNetCountryCode");
                    if (string.IsNullOrEmpty(_cntry))
                        _cntry = "US";
                }
            }

            return _cntry.ToUpper();
        }

        public static string GetSimCountryCode()
        {
            string _cntry = "US";
            if (Application.platform == RuntimePlatform.Android)
            {
                _cntry = mPlugin.CallStatic<string>("GetSimCountryCode");
                Util.Log("GetSimCountryCode = " + _cntry);

                if (string.IsNullOrEmpty(_cntry))
                    _cntry = "US";
            }

            return _cntry.ToUpper();
        }

        public static string GetNetCountryCode()
        {
            string _cntry = "US";
            if (Application.platform == RuntimePlatform.Android)
            {
                _cntry = mPlugin.CallStatic<string>("GetNetCountryCode");
                Util.Log("GetNetCountryCode = " + _cntry);

                if (string.IsNullOrEmpty(_cntry))
                    _cntry = "US";
            }

            return _cntry.ToUpper();
        }

        #endregion

        #region FUNC::PLATFORM

        /// <summary>
        /// Returns 9 off Android, which keeps the SetHideSystemUI flag false there.
        /// </summary>
        public static int GetSDKVersion()
        {
            int _val = 9;
            if (Application.platform == RuntimePlatform.Android)
            {
                _val = mPlugin.CallStatic<int>("GetSDKVersion");
            }

            return _val;
        }

        public static string GetBundleVersion()
        {
            string _str = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                _str = mPlugin.CallStatic<string>("GetBundleVersion");
            }

            return _str;
        }
        #endregion

        #region FUNC:HIDE_SYSTEM_UI

        private void HideSystemUI()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("HideSystemUI");
            }
        }

        /// <summary>
        /// The flag is kept only when the SDK version is 19 or higher; below that, including off
        /// Android where GetSDKVersion returns 9, it is forced to false.
        /// </summary>
        public static void SetHideSystemUI(bool _b)
        {
            mIsHideSystemUI = _b;

            if (GetSDKVersion() < 19)
                mIsHideSystemUI = false;
        }

        #endregion

        #region FUNC::ACTIVITY_INDICATOR

        /// <summary>
        /// A null message uses the plugin's no-argument call; any other string, even an empty one,
        /// is passed on.
        /// </summary>
        public static void StartActivityIndicator(string _msg = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (_msg == null)
                {
                    mPlugin.CallStatic("StartActivityIndicator");
                }
                else
                {
                    mPlugin.CallStatic("StartActivityIndicator", new object[] { _msg });
                }
            }
        }

        public static void StopActivityIndicator()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("StopActivityIndicator");
            }
        }

        #endregion

        #region FUNC::SHOW_TOAST

        public static void ShowToast(string _msg)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("ShowToast", new object[] { _msg });
            }
        }

        #endregion

        #region FUNC::DIALOG

        /// <summary>
        /// Unused buttons are passed as null to the six-argument overload, which sends them as
        /// empty strings.
        /// </summary>
        public static void ShowDialog(string _title, string _msg, string _ok, System.Action<int> _callback)
        {
            ShowDialog(_title, _msg, _ok, null, null, _callback);
        }

        public static void ShowDialog(string _title, string _msg, string _yes, string _no, System.Action<int> _callback)
        {
            ShowDialog(_title, _msg, _yes, _no, null, _callback);
        }

        /// <summary>
        /// Only one callback is kept, so a new dialog replaces the callback of one still open; it
        /// is stored on every platform, before the Android check.
        /// </summary>
        public static void ShowDialog(string _title, string _msg, string _btn1, string _btn2, string _btn3, System.Action<int> _callback)
        {
            mDialogCallback = _callback;

            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("ShowDialog", new object[] { _title, _msg, 
                                                                                    string.IsNullOrEmpty(_btn1) ? string.Empty : _btn1, 
                                                                                    string.IsNullOrEmpty(_btn2) ? string.Empty : _btn2, 
                                                                                    string.IsNullOrEmpty(_btn3) ? string.Empty : _btn3 });
            }
        }

        /// <summary>
        /// Receives the clicked button as a string, closes the dialog on Android, then passes
        /// int.Parse of that string to the stored callback. A non-numeric string makes int.Parse
        /// throw a FormatException, and the callback is not cleared afterwards.
        /// </summary>
        public void OnClick(string _str)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("HideDialog");
            }

            if (mDialogCallback != null)
                mDialogCallback(int.Parse(_str));
        }

        #endregion

        #region FUNC::NOTIFICATION

        /// <summary>
        /// When _hour is above zero, the interval sent is 86400, the seconds in a day, and
        /// _interval is ignored; otherwise hour 0 is sent with _interval. Example: _hour 9 and
        /// _interval 300 send 9 and 86400.
        /// </summary>
        public static void ScheduleLocalNotification(int _id, string _icon, string _title, string _msg, int _hour, int _interval, bool _repeat = false)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (_hour > 0)
                {
                    mPlugin.CallStatic("ScheduleLocalNotification", new object[] { _id, _icon, _title, _msg, _hour, 24 * 60 * 60, _repeat });
                }
                else
                {
                    mPlugin.CallStatic("ScheduleLocalNotification", new object[] { _id, _icon, _title, _msg, 0, _interval, _repeat });
                }
            }
        }

        /// <summary>
        /// Returns the registration id from the plugin's GCM call, or an empty string off Android.
        /// </summary>
        public static string GetRegIDForNotification()
        {
            string _str = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                _str = mPlugin.CallStatic<string>("GetRegIDForGCM");
            }

            return _str;
        }

        public static void RegisterForNotification(string _senderID)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("RegisterForGCM", new object[] { _senderID });
            }
        }

        public void OnResultForGCM(string _regID)
        {
        }

        #endregion
    }
}
