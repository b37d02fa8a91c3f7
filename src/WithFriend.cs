/*
 * Shows a friend's weapon before a game starts and lets the player pay gems to request another
 * friend or send that friend an axe. Init reads AppGameData.mInfoWeaponFriend each time it is
 * shown or a request returns. Close starts the game by resuming StoneManager and adding the
 * friend's weapon as a special weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class WithFriend : MonoBehaviour {

    public UITexture mPic;
    public UISprite mGrade;
    public UISprite mWeapon;
    public UILabel mWeaponInfo;
    public Transform mSpot;
    int mRequestCnt;

    string mUserID = string.Empty;
    string mRequestUserID = string.Empty;
    public string USER_ID { get { return mUserID; } }
    public string REQUEST_USER_ID { get { return mRequestUserID; } }

    [SerializeField]
    GameObject mRequestBtn;


    public void Init() {
        // Each Init counts as one use, and once uses reach the number of game friends the request
        // button is hidden.
        mRequestCnt++;
        if (mRequestCnt >= UserData.GAME_FRIENDS.Count) {
            mRequestBtn.SetActive(false);
        }

        gameObject.SetActive(true);
        enabled = true;

        InfoWeaponFriend ifwp = AppGameData.mInfoWeaponFriend;

        if (ifwp != null) {
            // The first friend shown is kept in mUserID. Every later one, which comes from a paid
            // request, replaces mRequestUserID.
            if (string.IsNullOrEmpty(mUserID)) {
                mUserID = ifwp.user_id;
            }
            else {
                mRequestUserID = ifwp.user_id;
            }

            PictureManager.GetInstance().SetTexture(ifwp.user_id, mPic, null);

            mWeapon.spriteName = "w_" + ifwp.weapon_id;
        }
    }


    void Update() {
        mSpot.Rotate(Vector3.back, 2f);
    }

    void Close() {
        Popup.OK_CLOSE = true;

        Popup.Close();

        // start game
        StoneManager inst = StoneManager.GetInstance();
        inst.TogglePause();
        inst.Init();

        InfoWeaponFriend ifwp = AppGameData.mInfoWeaponFriend;
        int id = int.Parse(ifwp.weapon_id);

        // weapon_id is 1-based while GetPow takes a 0-based index, so id 4 looks up index 3 at
        // level weapon_count.
        SpecialWeapons.GetInstance().AddWeapon(new GameData.WeaponData(
            id,
            ifwp.weapon_count,
            InfoWeaponData.GetPow(id - 1, ifwp.weapon_count)));

        gameObject.SetActive(false);
    }

    void ClickX() {
        Close();
    }
    void ClickOK() {
        Close();
    }

    void ClickRequest() {
        enabled = false;

        // Gems are checked locally before the request. The reply sets the new gem count and
        // friend, and Init redraws.
        if (UserData.gem < AppGameData.mConfig.request_best_one_price) {
            Popup.Show(Popup.MSG.GEM_NOT_ENOUGH_END
                , () => { enabled = true; }
                , () => { enabled = true; });

            return;
        }

        WebManager.POST(WebManager.eTYPE.request_best_one, string.Empty
            , NetRequestBestOneCall
            , () => { enabled = true; });
    }
    void NetRequestBestOneCall(string _json, Dictionary<string, object> _data) {
        NetResponse ret = JsonMapper.ToObject<NetResponse>(_json);
        UserData.gem = ret.money;
        AppGameData.mInfoWeaponFriend = ret.selected_friend;

        Init();
    }

    void PopupSendAxe() {
        enabled = false;

        Popup.OK_CLOSE = false;
        Popup.Show(Popup.MSG.SEND_AXE_WITH_FRIEND
            , () => { 
                WebManager.ClearParam();

                // The gift goes to the requested friend if there is one, and otherwise to the
                // first friend shown.
                if (string.IsNullOrEmpty(REQUEST_USER_ID)) {
                    WebManager.AddParam("user_id", USER_ID);
                }
                else {
                    WebManager.AddParam("user_id", REQUEST_USER_ID);
                }

                // A failed send shows the confirmation again, and cancel closes without sending.
                WebManager.POST(WebManager.eTYPE.gift, WebManager.PARAM_TO_STR,
                    (string _json, Dictionary<string, object> _data) => {
                        Close();
                    }
                    , () => { PopupSendAxe(); });
            }
            , () => {
                Close();
            });
    }

    struct NetResponse {
        public int money;
        public InfoWeaponFriend selected_friend;
    }
}
