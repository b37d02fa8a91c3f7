/*
 * Displays one recycled row of the gift inbox and claims that gift from the server. Set fills the
 * name, icon, count and picture from an InfoInbox, and skips the work when the row already shows
 * the same message id. ClickOK posts a claim for this gift. The reply hides the OK button, asks
 * the manager to delete the row, and then applies the returned counts. The manager stays disabled
 * during the request until SetData runs on success or the failure callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageItem : cUIScrollListBase
{
    [SerializeField]
    private UILabel             mCountL;
    public UILabel              mUserName;
    public UISprite             mGiftIcon;
    public GameObject           mOKBtn;
    public UITexture            mPicture;
    public string               MessgeNo;

    private int                 mValue;
    [HideInInspector]
    public MessageBoxManager    mManager;

    private string              msgType;

    public int VALUE
    {
        get
        {
            return mValue;
        }
        set
        {
            mValue = value;
            // A value of 1 or less shows no count. Larger values use "#,###", so 1500 shows as
            // "1,500" with the current culture's separator.
            if (value <= 1)
            {
                mCountL.text = string.Empty;
            }
            else
            {
                mCountL.text = value.ToString("#,###");
            }
        }
    }
    public string MsgType
    {
        get
        {
            return msgType;
        }
        set
        {
            msgType = value;
            // Both the lower- and upper-case forms are matched; any other type, including null,
            // shows the axe icon.
            switch (value)
            {
                case "coin":
                case "COIN":
                    mGiftIcon.spriteName = "meat";
                    break;
                case "money":
                case "MONEY":
                    mGiftIcon.spriteName = "gem";
                    break;
                case "time_boost":
                case "TIME_BOOST":
                    mGiftIcon.spriteName = "time_boost";
                    break;
                case "double_bombs":
                case "DOUBLE_BOMBS":
                    mGiftIcon.spriteName = "double_bomb";
                    break;
                case "start_fever":
                case "START_FEVER":
                    mGiftIcon.spriteName = "start_fever";
                    break;
                case "easy_combo":
                case "EASY_COMBO":
                    mGiftIcon.spriteName = "easy_combo";
                    break;
                case "final_attack":
                case "FINAL_ATTACK":
                    mGiftIcon.spriteName = "final_attack";
                    break;
                case "multiple_boost":
                case "MULTIPLE_BOOST":
                    mGiftIcon.spriteName = "multiple_boost";
                    break;
                case "with_a_friend":
                case "WITH_A_FRIEND":
                    mGiftIcon.spriteName = "with_a_friend";
                    break;
                default:
                    mGiftIcon.spriteName = "axe";
                    break;
            }
            // Resizes the sprite to the source size of the sprite just chosen, since the icons
            // differ.
            mGiftIcon.MakePixelPerfect();
        }
    }

    public void Set(MessageBoxManager _parent, int _idx, InfoInbox _data)
    {
        // The manager is stored before the early return so that ClickOK has it even when the row's
        // content is unchanged.
        mManager = _parent;

        // A recycled row that already shows this message keeps its labels, picture and OK button
        // as they are.
        if (MessgeNo == _data.id)
            return;

        MessgeNo            = _data.id;
        MsgType             = _data.type;

        VALUE               = _data.value;

        // Messages without a sender id show "from", or "Administrator" when that is empty as well.
        if (string.IsNullOrEmpty(_data.from_user_id) == true)
        {
            if (string.IsNullOrEmpty(_data.from) == true)
            {
                mUserName.text = "Administrator";
            }
            else
            {
                mUserName.text = _data.from;
            }   
            mPicture.mainTexture = _parent.GetTexture(_idx);
        }
        else
        {
            mUserName.text = _data.from;
            mPicture.mainTexture = _parent.GetTexture(_idx);
        }

        // Gifts already received show no OK button.
        mOKBtn.SetActive(!_data.is_get);
    }

    public void SetPicture(Material _mat)
    {
        mPicture.mainTexture = _mat.mainTexture;
    }


    void ClickOK()
    {
        mManager.enabled = false;

        WebManager.ClearParam();
        WebManager.AddParam("gift_id", MessgeNo);
        WebManager.POST(WebManager.eTYPE.receive_gift, WebManager.PARAM_TO_STR, ReceiveCall, () => { mManager.enabled = true; });
    }

    void ReceiveCall(string _json, Dictionary<string, object> _data)
    {
        mOKBtn.SetActive(false);

        // DeleteItem runs before SetData, so the CheckAllBtn inside SetData scans the grid after
        // this row has been removed.
        mManager.DeleteItem(ListItem);
        mManager.SetData(_data);
    }
}
