/*
 * Shows the current combo count, then fades it out. ShowCombo restores full opacity on both
 * labels, fires the Animator "Active" trigger and enables the component. Update holds the display
 * for SHOW_TIME seconds, fades both labels linearly to zero over HIDING_TIME, then calls Hide,
 * which disables the component again.
 */
using UnityEngine;

public class Combos : MonoBehaviour {
	#region member variables

	public UILabel comboNums;
	public UILabel staticLabel;

	private float timeCheck;

	private enum STATE { WAIT, SHOW, HIDE, HIDING };
	private STATE state;
	private const float HIDING_TIME = 3.0f;
	private const float SHOW_TIME = 0.5f;

	#endregion // member variables

	#region member functions

	void Start () {
		enabled = false;
	}

	void Update () {
		timeCheck += Time.deltaTime;
		switch(state) {
			case STATE.SHOW:
				if(timeCheck >= SHOW_TIME) {
					enabled = false;
					timeCheck = 0.0f;
					state = STATE.HIDING;
					enabled = true;
				}
				break;

			case STATE.HIDING: {
					// Alpha falls from 1 to 0 as timeCheck runs to 3 s, so it is 0.5 at 1.5 s. On
					// the last frame it can dip below 0, and Hide then sets it to exactly 0.
					float temp_alpha = 1.0f-((timeCheck) / HIDING_TIME);
					SetAlpha(temp_alpha);
					if(timeCheck >= HIDING_TIME) {
						enabled = false;
						Hide();
					}
				}
				break;
		}
	}

	public void ShowCombo(int combo) {
		comboNums.text = combo.ToString();
		// Keeps the highest combo seen in UserData.combo_num. A stored value of zero or less is
		// always replaced.
		if(UserData.combo_num <= 0 || UserData.combo_num<combo) {
			UserData.combo_num = combo;
		}
		transform.GetComponent<Animator>().SetTrigger("Active");
		SetAlpha(1.0f);

		state = STATE.SHOW;
		timeCheck = 0.0f;
		enabled = true;
	}

	private void SetAlpha(float alpha) {
		comboNums.alpha = alpha;
		staticLabel.alpha = alpha;
	}

	public void Hide() {
		enabled = false;
		state = STATE.HIDE;
		SetAlpha(0.0f);
	}

	#endregion // member functions
}
