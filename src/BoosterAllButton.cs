/*
 * An "all boosters" toggle kept in step with a group of individual booster buttons. Checking it
 * unchecks every button in otherBooster, and the two ChangeOtherBooster methods work out its own
 * check state from how many of those buttons are checked. GetBoosterSetting and ComputeCost read
 * the same state: when this button is checked they report only its own booster type and cost,
 * otherwise the checked individual buttons.
 */
using UnityEngine;

public class BoosterAllButton : BoosterButton
{
	public BoosterButton[]	otherBooster;
	public UISprite			explainImg;
	public UILabel			explainL;
	
	public override bool Check {
		get { return check; }
		set {
			check = value;
			imgCheck.gameObject.SetActive( value );
			// Unchecking only hides the tick; the other buttons and the explanation text keep
			// their current state.
			if( check ) {
				foreach( BoosterButton btn in otherBooster ) {
					btn.Check = false;
				}
				ExplainL.text = boosterExplain;
				ExplainS.spriteName = boosterTitle;
				ExplainS.MakePixelPerfect();
			}
		}
	}

	void OnClick()
	{
		explainL.text = BoosterExplain;
		explainImg.spriteName = BoosterTitle;
		ToggleCheck();
	}

	public Booster GetBoosterSetting()
	{
		Booster booster = new Booster(false);
		// When checked, the individual buttons are ignored even if some of them are still checked.
		if( Check ) {
			booster.SetOption( BoosterType, true );
			return booster;
		}

		foreach( BoosterButton btn in otherBooster ) {
			if( btn.Check ) {
				booster.SetOption( btn.BoosterType, true );
			}
		}

		return booster;
	}
	
	public int ComputeCost()
	{
		if( Check ) return Cost;
		
		int total = 0;
		foreach( BoosterButton btn in otherBooster ) {
			if( btn.Check ) {
				total += btn.Cost;
			}
		}
		return total;
	}
	
	/// <summary>
	/// Writes the check field directly instead of going through Check, so the other buttons are not
	/// unchecked as a side effect. Example with three buttons: unchecking one while this is checked
	/// clears this, and checking the third of three sets it.
	/// </summary>
	void ChangeOtherBooster( GameObject button )
	{
		BoosterButton target = button.GetComponent<BoosterButton>();
		
		if( !target.Check && Check ) {
			imgCheck.gameObject.SetActive( false );
			check = false;
		}
		else {
			int checkCnt = 0;
			foreach( BoosterButton btn in otherBooster ) {
				if( btn.Check ) {
					checkCnt ++;
				}
			}

			if( checkCnt == otherBooster.Length ) {
				imgCheck.gameObject.SetActive( true );
				check = true;
			}
		}
	}
	
	public void ChangeOtherBooster()
	{
		int otherCheck = 0;
		foreach( BoosterButton button in otherBooster ) {
			if( button.Check ) {
				otherCheck ++;
			}
		}
		
		// Example with three buttons: two checked clears this, three checked sets it, and none
		// checked leaves it unchanged.
		if( otherCheck > 0 && otherCheck < otherBooster.Length ) {
			Check = false;
		}
		else if( otherCheck >= otherBooster.Length ) {
			Check = true;
		}
	}
}
