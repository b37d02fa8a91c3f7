/*
 * A friend row in the help-friends list that can send a gift to that friend. It fills the base row
 * with no parent and takes its picture from the HelpFriend list. On send it shows a confirmation
 * popup, posts the gift request and then greys out its own send button.
 */
using UnityEngine;
using System.Collections.Generic;



public class GameHelpItem : GameRankItem
{
    [SerializeField]
    BoxCollider mBtnCol;
    [SerializeField]
    UISprite mSendBtn;

    HelpFriend mHelpFriend;
    
    public void Set( HelpFriend _parent, InfoFriend _data, int _idx )
    {
        base.Set( null, _data, _idx );
        mHelpFriend = _parent;
        tPic.mainTexture = _parent.GetTexture( _idx );
    }
    
    public void SendGift()
    {
        // The list stays disabled while the popup and the request are open; cancel, failure and
        // success each re-enable it.
        mHelpFriend.enabled = false;

        Popup.OK_CLOSE = false;
        Popup.Show
        (
            Popup.MSG.SEND_AXE,
            delegate()
            {
                WebManager.ClearParam();
                WebManager.AddParam( "user_id", FacebookId );
                WebManager.POST
                (
                    WebManager.eTYPE.gift,
                    WebManager.PARAM_TO_STR,
                    SendGiftCallback,
                    delegate ()
                    {
                        Popup.OK_CLOSE = true;
                        mHelpFriend.enabled = true;
                    }
                );
            },
            delegate ()
            {
                Popup.OK_CLOSE = true;
                mHelpFriend.enabled = true;
            }
        );
    }

    public void SendGiftCallback(string _json, Dictionary<string, object> _data)
    {
        // After a gift succeeds, the row switches to the off sprite and disables its collider, so
        // it cannot send again.
        mSendBtn.spriteName = "send_bt_off";
        mBtnCol.enabled = false;
        mHelpFriend.enabled = true;
        Popup.Close();
    }
}
