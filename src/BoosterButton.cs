/*
 * A toggleable booster button in the item shop. It shows the booster's sprite, its owned count,
 * its meat cost and a check mark when the booster is selected. A click shows the booster's
 * explanation text and title sprite, flips Check, and then asks the ItemShopManager to re-price
 * the selection, which may undo the check. IsLock must be set before Cost, BoosterType and Check
 * are assigned, because those setters read it.
 */
using UnityEngine;

public class BoosterButton : MonoBehaviour
{
    public bool IsLock {get;set;}
    
    public UISprite imgCheck;
    public UILabel lCost;
    public UISprite imgMain;
    public UILabel ExplainL;
    public UISprite ExplainS;
   	/// <summary>
   	/// Setting COUNT rewrites the number label with the full count, replacing any minus-one preview
   	/// that Check wrote.
   	/// </summary>
   	public int COUNT
    {
        get
        {
            return mCnt;
        }
        set
        {
            // The count group shows only while the count is above zero.
            mCnt = value;
            mNumL.text =  string.Empty + value;
            if( value <= 0 )
            {
                mGroupCount.SetActive(false);
            }
            else
            {
                mGroupCount.SetActive(true);
            }
        }
    }
    [SerializeField]
    private GameObject mGroupCount;
    [SerializeField]
    private UILabel mNumL;
    private int mCnt;

    protected bool check;
	/// <summary>
	/// When checked, the label previews the count after use: with COUNT 3 it shows "2", and
	/// unchecking shows 3 again. While locked, the assigned value is dropped and Check stays false.
	/// </summary>
	public virtual bool Check
	{
		get
		{
			return check;
		}
		set
		{
            // 비활성화 되어 있는 경우
            if (IsLock)
            {
                check = false;
                imgCheck.gameObject.SetActive(false);
            }
            else
            {
                check = value;
                imgCheck.gameObject.SetActive(value);
                if( check )
                {
                    mNumL.text = string.Empty + (mCnt - 1);
                }
                else
                {
                    mNumL.text = string.Empty + mCnt;
                }
            }
		}
	}

    protected int cost;
	public int Cost
	{
		get
        {
            return cost;
        }
        set
        {
            cost = value;
            // The label is blanked only when the button is locked and the type assigned earlier is
            // WITH_A_FRIEND; the stored cost is still kept.
            if (IsLock && BoosterType == Booster.eTYPE.WITH_A_FRIEND)
            {
                lCost.text = string.Empty;
                return;
            }
            // Positive costs get thousands separators, so 1500 shows as "1,500". Zero or less uses
            // the "FREE" format.
            if (cost <= 0)
            {
                lCost.text = value.ToString( "FREE" );
            } else
            {
                lCost.text = value.ToString( "#,###" );
            }
        }
    }

    protected Booster.eTYPE mType;
    public Booster.eTYPE BoosterType
    {
        get
        {
            return mType;
        }
        set
        {
            mType = value;
            // Sprite names are built from the enum value plus one. Value 0 gives "boost_1", or
            // "boost_1_off" when locked, and "_es" is appended for Spanish.
            int btn_num = (int)value;
            if(IsLock)
            {
                Util.Log("BoosterButton Booster.eTYPE BoosterType IsLock syslang = " + AppGameData.mSystemLanguage.ToString());
                if (AppGameData.mSystemLanguage == SystemLanguage.Spanish) {
                    imgMain.spriteName = "boost_" + (btn_num+1) + "_off_es";
                } else {
                    imgMain.spriteName = "boost_" + (btn_num+1) + "_off";
                }
                // Only the locked branch touches the collider; the unlocked branch leaves it as it
                // is.
                GetComponent<BoxCollider>().enabled = false;
            } else
            {
                Util.Log("BoosterButton Booster.eTYPE BoosterType syslang = " + AppGameData.mSystemLanguage.ToString());
                if (AppGameData.mSystemLanguage == SystemLanguage.Spanish) {
                    imgMain.spriteName = "boost_" + (btn_num+1) + "_es";
                } else {
                    imgMain.spriteName = "boost_" + (btn_num+1);
                }
            }
        }
    }
    
    protected string boosterExplain;
    public string BoosterExplain
    {
        get
        {
            return boosterExplain;
        }
        set
        {
            boosterExplain = value;
        }
    }
    
    protected string boosterTitle;
    public string BoosterTitle
    {
        get
        {
            return boosterTitle;
        }
        set
        {
            boosterTitle = value;
        }
    }
    
    protected void ToggleCheck()
    {
        Check = !Check;
        // Check is applied first so the manager prices the new selection. CheckMeat may set Check
        // back to false if meat would drop below zero.
        mItemShopManager.CheckMeat(this);
    }

    public ItemShopManager mItemShopManager;
    
    void OnClick()
    {
        // Shows this booster's explanation and title sprite before toggling, resizing the title
        // sprite to its source size.
        ExplainL.text = boosterExplain;
        ExplainS.spriteName = boosterTitle;
        ExplainS.MakePixelPerfect();
        ToggleCheck();
    }
}
