/*
 * Runs the startup scene. Awake sets up native UI, ads, Tapjoy, the system language, in-app
 * purchases and an emptied picture folder. It then starts a chain in which each step begins from
 * the previous callback: update check, game configuration, Facebook init and login, server
 * authorization, game friends, friend pictures, and finally the Notice scene. Each web step posts
 * after waiting one frame and reloads this scene through Restart on failure. The guest button
 * skips the chain and starts a game with default data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;

public class LoadManager : MonoBehaviour
{
	[SerializeField]
	UILabel LoadState;
	[SerializeField]
	GameObject mFacebookLogin;
	[SerializeField]
	GameObject mGuestLogin;

	void Awake()
	{
		SetVisibleBtn( false );

		SelreTix.DRARIRANativeUtil.SetHideSystemUI( true );
		SOLVITIX.TapjoyMgr.Instance.Init ();

		// The component stays disabled until ADMgr finishes init, which also holds back the
		// loading-dots animation in Update.
		this.enabled = false;
		ADMgr.Instance.Init
		(
			delegate ()
			{
				this.enabled = true;
			}
		);

		AppGameData.mSystemLanguage = Application.systemLanguage;
		
		string detailLang = AppGameData.mSystemLanguage.ToString();
		// When Unity reports Unknown, the native locale string is used instead. "ko_kr" uppercases
		// to "KO_KR" and means Korean, "ES_ES" means Spanish, and anything else falls back to
		// English.
		if(detailLang.Equals("Unknown") || detailLang.Length < 2){
			string nativeLang = SelreTix.DRARIRANativeUtil.GetSystemLanguage();

			Util.Log("Native Language = " + nativeLang);
			nativeLang = nativeLang.ToUpper();
			Util.Log("Native Language ToUpper = " + nativeLang);

			if(nativeLang.Equals("KO_KR")) {
				AppGameData.mSystemLanguage = SystemLanguage.Korean;
				Util.Log("KO_KR LoadManager Awake syslang = " + AppGameData.mSystemLanguage.ToString());
			} else if(nativeLang.Equals("ES_ES")) {
				AppGameData.mSystemLanguage = SystemLanguage.Spanish;
				Util.Log("ES_ES LoadManager Awake syslang = " + AppGameData.mSystemLanguage.ToString());
			} else {
				AppGameData.mSystemLanguage = SystemLanguage.English;
				Util.Log("etc LoadManager Awake syslang = " + AppGameData.mSystemLanguage.ToString());
			}
		}
		
		Tutorial.CURR_STATE = Tutorial.eSTATE.NONE;

		DRARIRAInapp.Instance.Init( GemShopManager.PUBLIC_KEY, GemShopManager.PIDS, null );

		Util.MakeDir( PictureManager.DIR );
		// The picture folder is created if needed and emptied on every launch, so profile pictures
		// are downloaded again.
		Util.DeleteFileInDir( PictureManager.DIR );
		SceneMgr.Clear();
		
		SoundManager.GetInstance().BGMStart();
	   
		if( !AppGameData.mAdShow )
		{
			AppGameData.mAdShow = true;
		}
		StartCoroutine( NetUpdateCheck() );
	}

	void Update()
	{
		// Cycles zero to four dots by frame count: frame 7 gives index 2 and shows "Loading..".
		int idx = Time.frameCount % 5;
		if( idx == 0 )
		{
			LoadState.text = "Loading";
		} else if( idx == 1 )
		{
			LoadState.text = "Loading.";
		} else if( idx == 2 )
		{
			LoadState.text = "Loading..";
		} else if( idx == 3 )
		{
			LoadState.text = "Loading...";
		} else if( idx == 4 )
		{
			LoadState.text = "Loading....";
		}
	}
	
	void Restart()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
	}
	
	IEnumerator NetUpdateCheck()
	{
		yield return new WaitForEndOfFrame();
		
		WebManager.ClearParam();
		WebManager.AddParam( "client_id", "android_googleplay" );
		WebManager.AddParam( "client_build", 1 );
		WebManager.POST( WebManager.eTYPE.update_check, WebManager.PARAM_TO_STR, NetUpdateCheckCall, Restart );
	}
	
	void NetUpdateCheckCall(string _json, Dictionary<string, object> _data)
	{
		bool b = false;
        // Both url keys must be present, because the indexer reads them before anything is
        // checked. require_update is optional and becomes true only when its text parses as a
        // boolean true.
        string aosurl = _data["aosurl"].ToString();
        Util.Log(aosurl.ToString());
        string iosurl = _data["iosurl"].ToString();
        Util.Log(iosurl.ToString());
		if( _data.ContainsKey( "require_update" ) )
		{
			bool.TryParse( _data["require_update"].ToString(), out b );
		}
		
		if( b ) // 게임 업데이트 중지
		{
           
			this.enabled = false;
			Popup.Show
			(
				Popup.MSG.UPDATE,
				delegate()
				{   
                    // Confirming opens the Android store url and exits. Cancelling re-enables the
                    // component without starting NetGameConfig.
                    Application.OpenURL( aosurl );
					Util.Exit() ;
				},
				delegate()
				{
					this.enabled = true;
				}
			);
		} else // 업데이트 필요 없음
		{
		    StartCoroutine( NetGameConfig() );
		}
	}
	
	IEnumerator NetGameConfig()
	{
		yield return new WaitForEndOfFrame();
		
		WebManager.ClearParam();
		WebManager.AddParam( "client_id", "android_googleplay" );
		WebManager.AddParam( "client_build", 1 );
		WebManager.POST( WebManager.eTYPE.configuration, WebManager.PARAM_TO_STR, NetGameConfigCall, Restart );
	}
	
	void NetGameConfigCall(string _json, Dictionary<string, object> _data)
	{
		// The whole response text is mapped onto InfoConfig with LitJson.
		AppGameData.mConfig = JsonMapper.ToObject<InfoConfig>( _json );
		
		InitFacebook();
	}
	
	void InitFacebook()
	{
		if( FB.IsInitialized )
		{
			FBLogin();
		} else
		{
			this.enabled = false;
			// The component stays disabled until FBSetInit runs. OnHideUnity stops game time while
			// the Facebook UI covers the game and restores it afterwards.
			FB.Init(FBSetInit, OnHideUnity);
		}
	}
	
	void FBSetInit()
	{
		this.enabled = true;
		if( FB.IsInitialized )
		{
			FB.ActivateApp();
		}
		
		if( FB.IsLoggedIn )
		{
			OnFBLoggedIn();
		} else
		{
			FBLogin();
		}
	}

	private void OnHideUnity(bool _isGameShown)
	{
		if (!_isGameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	void FBLogin()
	{
		FB.ActivateApp();
		List<string> l = new List<string>();
		l.Add( "public_profile" );
		l.Add( "email" );
		l.Add( "user_friends" );
		// Requests the profile, email and friends read permissions; LoginCallback continues the
		// chain.
		FB.LogInWithReadPermissions(l, LoginCallback);
	}

	void LoginCallback(IResult _result)
	{
		// An error string, or a login that did not complete, ends in a popup whose two buttons
		// both reload this scene.
		if( _result != null && !string.IsNullOrEmpty( _result.Error ) )
		{
			this.enabled = false;
			Popup.Show( "Facebook Login Error Response:\n" + _result.Error, Restart, Restart );
			return;
		} 

		if( !string.IsNullOrEmpty( _result.RawResult ) )
		{
			Util.Log( _result.RawResult );
		}

		if( FB.IsLoggedIn )
		{
			OnFBLoggedIn();
		} else
		{
			this.enabled = false;
			Popup.Show( "Facebook Login Error", Restart, Restart );
		}
	}

	void OnFBLoggedIn()
	{
		Util.Log( "====================== OnFBLoggedIn : " + AccessToken.CurrentAccessToken.UserId );
		StartCoroutine( NetAuthorize() );
	}
	
	IEnumerator NetAuthorize()
	{
		yield return new WaitForEndOfFrame();
		
		WebManager.ClearParam();
		WebManager.AddParam( "client_id", "android_googleplay" );
		WebManager.AddParam( "client_build", 1 );
		WebManager.AddParam( "auth_type", "facebook" );
		// Sends the Facebook access token and user id for server authorization; the response
		// becomes AppGameData.mInfoUser.
		WebManager.AddParam( "auth_access_token", AccessToken.CurrentAccessToken.TokenString );
		WebManager.AddParam( "auth_user_id", AccessToken.CurrentAccessToken.UserId );
		WebManager.POST( WebManager.eTYPE.authorize, WebManager.PARAM_TO_STR, NetAuthorizeCall, Restart );
	}
	
	void NetAuthorizeCall(string _json, Dictionary<string, object> _data)
	{
		AppGameData.mInfoUser = JsonMapper.ToObject<InfoUser>( _json );

		Util.Log("UserData.userId ================= " + UserData.userId);
		
		PictureManager.GetInstance().Download( UserData.pictureUrl, UserData.userId, null );
		
        StartCoroutine( NetGetGameFriend() );
	}

	IEnumerator NetGetGameFriend()
	{
		yield return new WaitForEndOfFrame();
			
		WebManager.GetGameFriend
		(
			NetGetGameFriendCall,
			Restart
		);
	}
	
	void NetGetGameFriendCall()
	{
		StartCoroutine( DownloadPictureGameFriend( 0 ) );
	}
	
	IEnumerator DownloadPictureGameFriend( int _idx )
	{
		PictureManager picMgr = PictureManager.GetInstance();
		// Starts one friend picture download per frame without waiting for it to finish, and moves
		// on once every friend is queued.
		foreach( InfoFriend info in UserData.GAME_FRIENDS )
		{
			yield return new WaitForEndOfFrame();
			picMgr.Download( info.picture, info.user_id, null );
		}

		CheckNotice();
	}
	
	void CheckNotice()
	{
		Booster.Init() ;
		AxeTimer.Init() ;
		
		// Stops this component's coroutines before the Notice scene loads.
		StopAllCoroutines();

		SceneManager.LoadScene("Notice");
	}

	void GameStart()
	{
		// The guest path saves a Booster built with false to both UserData and PlayerPrefs. It
		// builds a default user at fruit level 1 and an empty friend weapon record, and clears the
		// scene stack and the equipped special weapon before loading Game.
		Booster data = new Booster(false);
		UserData.SetData("BOOSTER", data);
		PlayerPrefs.SetString("BOOSTER", data.ToStr() );

		AppGameData.mInfoUser = new InfoUser();
		AppGameData.mInfoUser.fruits = 1;
		AppGameData.mInfoWeaponFriend = new InfoWeaponFriend();
		SceneMgr.Clear();
		UserData.SetData("EquipSpWeaponData", null);
		SceneManager.LoadScene("Game");
	}
	
	void SetVisibleBtn( bool _b )
	{
		// The loading label and the login buttons are shown alternately.
		LoadState.gameObject.SetActive( !_b );
		mFacebookLogin.SetActive( _b );
		mGuestLogin.SetActive( _b );
	}
	
	void ClickFacebook()
	{
		LoadState.gameObject.SetActive( true );
		AppGameData.GUEST_LOGIN = false;
		FBLogin();
	}
	
	void ClickGuest()
	{
		AppGameData.GUEST_LOGIN = true;
		GameStart();
	}
}
