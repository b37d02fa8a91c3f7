/*
 * On/off switch tied to the PlayerPrefs key optionName. Awake reads the stored value, defaulting
 * to on. On and Off set the sprite and apply the matching effect, such as mute or push enablement;
 * they do not write PlayerPrefs themselves.
 */
using UnityEngine;

public class SettingTogleButton : MonoBehaviour 
{

	public UISprite onSprite;
	public string optionName;

	bool isOn = true;

	public int IsON
	{
		get { return isOn?1:0; }
	}

	void Awake () 
	{		
		LoadSetting();
	}

	protected void LoadSetting()
	{
		if(PlayerPrefs.HasKey(optionName))
		{
			// Any stored value other than 1 counts as off.
			isOn = PlayerPrefs.GetInt(optionName) == 1;
		}
		else 
		{
			isOn = true;
		}

		if(isOn)
		{
			On();
		}
		else
		{
			Off();
		}
	}
	public void On()
	{		
		onSprite.spriteName = "btn_on";
		isOn = true;
		
		switch(optionName)
		{
		// Mute takes the inverse of isOn, so on means unmuted.
		case "BGMSound"		: SoundManager.GetInstance().BGMSetMute(!isOn); 	break;
		case "EtcSound"  	: SoundManager.GetInstance().EtcSetMute(!isOn);	 	break;
		case "PushNotice"  	: SOLVITIX.TapjoyMgr.Instance.SetEnablePush(true);  	break;
		case "AxeMessage"  	:  	break;		
		}
	}
	public void Off()
	{
		onSprite.spriteName = "btn_off";			
		isOn = false;
		
		switch(optionName)
		{
		case "BGMSound"		: SoundManager.GetInstance().BGMSetMute(!isOn);	 	break;
		case "EtcSound"  	: SoundManager.GetInstance().EtcSetMute(!isOn);	 	break;
		case "PushNotice"  	: SOLVITIX.TapjoyMgr.Instance.SetEnablePush(false);  	break;
		case "AxeMessage"  	:  	break;
		}
	}

	public void Toggle()
	{	
		if(isOn)
		{
			Off();
		}
		else
		{
			On();
		}		
	}
}
