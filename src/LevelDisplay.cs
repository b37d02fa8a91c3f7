/*
 * Shows the player's gem, meat, level and experience on UI labels and a slider, reading the values
 * from UserData. Awake stores the component in the static mInst and fills every widget, and the
 * static Refresh repaints it later from anywhere. The meat shown is the stored meat minus the
 * current booster cost.
 */
using UnityEngine;

public class LevelDisplay : MonoBehaviour
{
    public UILabel llLevel;
    public UILabel lExp;
    public UISlider sExp;
    public UILabel lGem;
    public UILabel lMeat;

    /// <summary>
    /// Set in Awake; until then Refresh does nothing.
    /// </summary>
    public static LevelDisplay mInst = null;

    int mGem, mMeat;
    public int Gem
    {
        get { return mGem; }
        set
        {
            mGem = value;
            // Negatives are clamped to zero. Zero needs its own branch because the "#,###" format
            // renders 0 as an empty string, while 1234 becomes "1,234".
            if (value <= 0)
            {
                mGem = 0;
                lGem.text = "0";
            }
            else
            {
                lGem.text = value.ToString("#,###");
            }
        }
    }

    public int Meat
    {
        get { return mMeat; }
        set
        {
            mMeat = value;
            if (value <= 0)
            {
                mMeat = 0;
                lMeat.text = "0";
            }
            else
            {
                lMeat.text = value.ToString("#,###");
            }
        }
    }

    public int Level
    {
        set
        {
            llLevel.text = value.ToString();
        }
    }

    public float Exp
    {
        set
        {
            // Takes a fraction: 0.456 becomes (int)45.6 = 45 and shows "45%", while the slider
            // gets the raw 0.456.
            lExp.text = string.Format("{0}%", (int)(value * 100.0f));
            sExp.sliderValue = value;
        }
    }

    void Awake()
    {
        mInst = this;
        ResetAll();
    }

    public void ResetAll()
    {
        Booster _b = (Booster)UserData.GetData("BOOSTER");
        var _val = _b.GetCost();
        Gem = UserData.gem;
        Meat = UserData.meat - _val;
        Level = UserData.level;
        Exp = UserData.exp;
    }

    public static void Refresh()
    {
        if (mInst != null)
        {
            mInst.ResetAll();
        }
    }

    void Gem_Shop()
    {
        // Loads the shop scene only when it is not already the current one, so a repeat tap does
        // not reload it.
        if (Application.loadedLevelName != "GemShop")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("GemShop");
        }
    }

    void Meat_Shop()
    {
        if (Application.loadedLevelName != "MeatShop")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MeatShop");
        }
    }
}
