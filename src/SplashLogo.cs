/*
 * Stays disabled until the ad manager's init callback enables it; Start only runs then, and it
 * loads the "Load" scene one second later.
 */
using UnityEngine;
using System.Collections;

public class SplashLogo : MonoBehaviour 
{
	void Awake()
	{
		this.enabled = false;
		ADMgr.Instance.Init(() =>
		{
			this.enabled = true;
		});
	}

	IEnumerator Start ()
	{
		yield return new WaitForSeconds(1.0f);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
	}
}
