/*
 * Drives the post-game screen. Start shows the result window, and closing it (Escape or
 * CloseResultWindow) or ClickReady chooses the next scene. It then shows the level-up window if
 * the result says so, or else fetches main data from the server before loading that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameResultManager : MonoBehaviour
{
	public ResultWindow		resultWindow;
	public LevelUpWindow	levelupWindow;
	
	string	mNextScene = string.Empty;
	
	void Start()
	{
		if( Tutorial.CURR_STATE >= Tutorial.eSTATE.FIRST_MONEY )
			Tutorial.CURR_STATE = Tutorial.eSTATE.COMPLETE;
		resultWindow.Pop();
	}
	
	void Update()
	{
		if( Input.GetKeyDown(KeyCode.Escape) ) {
			if( resultWindow.gameObject.activeSelf )
				CloseResultWindow();
		}
	}
	
	public void CloseResultWindow()
	{
		mNextScene = "Main";
		LevelupCheck();
	}
	
	void ClickReady()
	{
		mNextScene = "ItemShop";
		// During tutorial states between STORY and GOOUT_STORY, ready goes back to Main instead.
		if( Tutorial.CURR_STATE > Tutorial.eSTATE.STORY && Tutorial.CURR_STATE < Tutorial.eSTATE.GOOUT_STORY )
			mNextScene = "Main";
		LevelupCheck();
	}

	void LevelupCheck()
	{
		// Disabling stops Update from handling Escape while the level-up window or the request is
		// pending; only a failed request enables it again.
		this.enabled = false;

		if( AppGameData.mInfoGameResult.levelup ) {
			levelupWindow.Pop();
		}
		else {
			DailyMissionCheck();
		}
	}

	void DailyMissionCheck()
	{
		WebManager.GetMainData(() => {
			Booster.Init();
			SceneManager.LoadScene(mNextScene);
		}, () => {
			this.enabled = true;
		});
	}
}
