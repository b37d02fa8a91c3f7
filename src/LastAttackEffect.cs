/*
 * Final-attack overlay. Show only activates the object, and FadeIn starts the sequence. Update
 * raises the blank sprite's alpha from 0 to 0.4 over 0.3 s, holds for 1 s, fades back over 0.3 s,
 * then deactivates. Hide jumps straight to the fade-out. ActionStart runs the callback given to
 * SetActionFunc, if one is set.
 */
using UnityEngine;

public class LastAttackEffect : MonoBehaviour {
	public delegate void ActionFunction();
	const float fade_in_speed = 1f;
	const float fade_out_speed = 1f;
	const float fade_time = 0.3f;
	const float show_time = 1f;
	const float blank_alpha = 0.4f;
	/// <summary>
	/// About 1.33 alpha per second, so each fade lasts fade_time.
	/// </summary>
	const float alpha_speed = blank_alpha / fade_time;
	public UISprite blank;
	public GameObject last;
	public GameObject pang;
	private LastAttackEffect.ActionFunction actionFunc;
	private enum STATE
	{
		HIDE,
		FADE_IN,
		FADE_OUT,
		WAIT,
		SHOW,
	};
	private STATE state;
	private float timeCheck;


	public void FadeIn()
	{
		blank.alpha = 0;
		timeCheck = 0;
		state = STATE.FADE_IN;
	}

	public void FadeOut()
	{
		blank.alpha = blank_alpha;
		timeCheck = 0;
		state = STATE.FADE_OUT;
                
	}

	public void Hide()
	{
		FadeOut();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void SetActionFunc( LastAttackEffect.ActionFunction actionFunc)
	{
		this.actionFunc = actionFunc;
	}

	public void ActionStart()
	{
		if (actionFunc != null)
		{
			actionFunc();
		}
        
	}

	// Update is called once per frame
	void Update()
	{
		

		switch (state)
		{
			case STATE.FADE_IN:
				timeCheck += Time.deltaTime;
				blank.alpha += alpha_speed * Time.deltaTime;
				if (timeCheck >= fade_time)
				{
					state = STATE.WAIT;
					// Snaps alpha to its end value, since frame steps can overshoot.
					blank.alpha = blank_alpha;
					timeCheck = 0f;

					state = STATE.SHOW;
					
				}
				break;
			case STATE.SHOW:
				timeCheck += Time.deltaTime;
				if (timeCheck >= show_time)
				{
					state = STATE.WAIT;
					FadeOut();
				}
				break;
			case STATE.FADE_OUT:
				timeCheck += Time.deltaTime;
				blank.alpha -= alpha_speed * Time.deltaTime;
                if (timeCheck >= fade_time)
				{
					state = STATE.HIDE;
					blank.alpha = 0f;
					// Deactivating stops Update until Show is called again.
					gameObject.SetActive(false);
				}
				break;
		}
	}
}
