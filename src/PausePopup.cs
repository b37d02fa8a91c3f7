/*
 * Runs the pause popup. Escape or the close button hides it and resumes the stone board through
 * StoneManager. Retry returns a guest straight to the Load scene. Any other player first reloads
 * main data from the server, then goes to Main while the tutorial is in progress or to ItemShop
 * otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePopup : MonoBehaviour {

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			XButton();
		}
	}

	public void XButton(){
		Resume();
	}

	public void Popup(){
		enabled = true;
		gameObject.SetActive(true);
	}

	public void Resume(){
		enabled = false;
		gameObject.SetActive(false);
		StoneManager.GetInstance().Restart();
	}

	/// <summary>
	/// Update is turned off first so Escape cannot resume the game while the request is pending.
	/// </summary>
	public void Retry(){
		enabled = false;
		if(AppGameData.GUEST_LOGIN) {
			Time.timeScale = 1f;
			SceneManager.LoadScene("Load");
		}else{
			WebManager.GetMainData(()=>{
				Booster.Init();//부스터 다시 초기화.
				
				//재시작시 Time.timeScale 1로 만들어줌
				Time.timeScale = 1f;

				// The tutorial counts as in progress when its state is strictly between NONE and
				// COMPLETE.
				if(Tutorial.CURR_STATE > Tutorial.eSTATE.NONE && Tutorial.CURR_STATE < Tutorial.eSTATE.COMPLETE){
					UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
				}else{
					UnityEngine.SceneManagement.SceneManager.LoadScene("ItemShop");
				}			
			},()=>{
				// If the request fails, Escape handling comes back on so the popup can still be
				// closed.
				enabled = true;
			});
		}
	}
}
