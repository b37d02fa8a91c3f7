/*
 * Sets the score label with thousands separators and then activates the popup.
 */
using UnityEngine;

public class NewScorePopup : MonoBehaviour
{
	public UILabel		lScore;
	
	public void SetScore( int score )
	{
		lScore.text = score.ToString("#,###");
	}
	
	public void Pop(int score)
	{
		SetScore( score );
		this.gameObject.SetActive( true );
	}
	
}
