/*
 * Wraps a title label and a message label so their text can be read and set as strings.
 */
using UnityEngine;


public class ItemPopup : MonoBehaviour
{
	public UILabel lTitle;
	public string Title
	{
		get
		{
			return lTitle.text;
		}
		set
		{
			lTitle.text = value;
		}
	}

	public UILabel lMessage;
	public string Message
	{
		get
		{
			return lMessage.text;
		}
		set
		{
			lMessage.text = value;
		}
	}
}
