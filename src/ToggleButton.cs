/*
 * Stores an on/off option in PlayerPrefs under optionName, as 1 for on and 0 for off, and mirrors
 * it in the button sprite. For the BGMSound and EtcSound names it also mutes or unmutes the
 * matching SoundManager channel; other names only change the sprite and stored value.
 */
using UnityEngine;
public class ToggleButton : MonoBehaviour
{
    public UISprite mSprite;

    public string optionName;

    private bool isOn = true;
    private void Start()
    {
        this.LoadSetting();
    }

    protected void LoadSetting()
    {
        // A missing key counts as on; loading goes through On or Off, so the value is written back
        // and the sound state applied at startup.
        if (PlayerPrefs.HasKey(this.optionName))
        {
            this.isOn = (PlayerPrefs.GetInt(this.optionName) == 1);
        }
        else
        {
            this.isOn = true;
        }
        if (this.isOn)
        {
            this.On();
        }
        else
        {
            this.Off();
        }
    }

    public void On()
    {
        this.mSprite.spriteName = "btn_on";
        this.isOn = true;
        PlayerPrefs.SetInt(this.optionName, 1);
        switch (this.optionName)
        {
            case "BGMSound":
                {
                    SoundManager.GetInstance().BGMSetMute(!this.isOn);
                    break;
                }
            case "EtcSound":
                {
                    SoundManager.GetInstance().EtcSetMute(!this.isOn);
                    break;
                }
        }
    }

    public void Off()
    {
        this.mSprite.spriteName = "btn_off";
        this.isOn = false;
        PlayerPrefs.SetInt(this.optionName, 0);
        switch (this.optionName)
        {
            case "BGMSound":
                {
                    SoundManager.GetInstance().BGMSetMute(!this.isOn);
                    break;
                }
            case "EtcSound":
                {
                    SoundManager.GetInstance().EtcSetMute(!this.isOn);
                    break;
                }
        }
    }

    /// <summary>
    /// Flips the current state, writing the new value to PlayerPrefs right away.
    /// </summary>
    public void Toggle()
    {
        if (this.isOn)
        {
            this.Off();
        }
        else
        {
            this.On();
        }
    }
}
