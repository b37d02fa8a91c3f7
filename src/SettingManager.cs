/*
 * Settings screen. On start it shows the bundle version and sets the notification and gift toggles
 * from the user info. On Escape it posts only the server settings that changed. On success it
 * saves the sound toggles to PlayerPrefs, copies the returned values into the user info and
 * returns to the previous scene. On failure it re-enables the screen.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour
{
	[SerializeField] UILabel mVersion;

	[SerializeField] SettingTogleButton mBGM;
	[SerializeField] SettingTogleButton mEFF;
	[SerializeField] SettingTogleButton mNotice;
	[SerializeField] SettingTogleButton mMSG;


	// ===============================================
	//                  Life cycle
	// ===============================================

	void Start () 
	{
		mVersion.text = "GAME VERSION : " + SelreTix.DRARIRANativeUtil.GetBundleVersion();
		if(AppGameData.mInfoUser.notification)
		{
			mNotice.On();
		}
		else
		{
			mNotice.Off();
		}

		if(AppGameData.mInfoUser.allow_gift)
		{
			mMSG.On();
		}
		else
		{
			mMSG.Off();
		}
	}

	void OnLevelWasLoaded(int _level)
	{
		if(SceneMgr.Get() != _level)
		{
			SceneMgr.Push(_level);
		}	
	}
	
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			XButton();
		}
	}

	void XButton()
	{
		// Disabling stops Update from resending while the request is pending; the failure callback
		// turns it back on.
		this.enabled = false;

		WebManager.ClearParam();
		// IsON is 1 or 0, so the stored bool is converted the same way before comparing.
		int bIsOn = AppGameData.mInfoUser.notification? 1:0;
		if (mNotice.IsON != bIsOn)
			WebManager.AddParam("notification"    , mNotice.IsON);
		bIsOn = AppGameData.mInfoUser.allow_gift? 1:0;
		if (mMSG.IsON != bIsOn)
			WebManager.AddParam("allow_gift"    , mMSG.IsON);

		WebManager.POST(WebManager.eTYPE.set_user, WebManager.PARAM_TO_STR, (_json, _data) => 	
			{
				// Sound toggles are persisted only after the server call succeeds.
				PlayerPrefs.SetInt("BGMSound", mBGM.IsON);
				PlayerPrefs.SetInt("EtcSound", mEFF.IsON);
				if(_data.ContainsKey("notification"))
				{
					// The response value is parsed from its text form, so it must read as a bool.
					AppGameData.mInfoUser.notification = bool.Parse(_data["notification"].ToString());
				}
				if(_data.ContainsKey("allow_gift"))
				{
					AppGameData.mInfoUser.allow_gift = bool.Parse(_data["allow_gift"].ToString());
				}
				UnityEngine.SceneManagement.SceneManager.LoadScene(SceneMgr.Pop());
			}, () =>
			{
				this.enabled = true;
			});
	}



	// ===============================================
	//                    Click
	// ===============================================
	#region [ Other ]

	void ClickFeedback()
	{
		Application.OpenURL("http://feedback.example/chat");
		this.enabled = false;
	}

	void ClickLogout()
	{
		this.enabled = false;
		// Logout sends no parameters; on success it signs out of Facebook and loads the "Load"
		// scene.
		WebManager.POST(WebManager.eTYPE.logout, string.Empty, (_json, _data) => 
		{
			Facebook.Unity.FB.LogOut();
			UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
		},
		() =>
		{
			this.enabled = true;
		});
	}

	void ClickTerms()
	{
		Application.OpenURL(AppGameData.mInfoUser.agreement);	
	}
	void ClickPrivacy()
	{
		Util.Log(AppGameData.mInfoUser.privacy);
		Application.OpenURL(AppGameData.mInfoUser.privacy);	
	}
	#endregion
}
