/*
 * Drives the weapon screen: it shows equipped weapons and purchased slots, opens the equip, info
 * and draw-result popups, buys extra slots and runs normal and premium draws through WebManager.
 * Before opening a popup or sending a request it sets enabled to false, which stops Update and so
 * the Escape key, and the callbacks turn it back on. Server replies update UserData and
 * AppGameData, and then UpdateSlot and the item grid redraw from them. In the WEAPON tutorial,
 * GoNextTutorial chains steps 3 to 7 through this same flow.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LitJson;

public class WeaponPanel : MonoBehaviour {

    [SerializeField]
    GameObject[] mEquipWeapon;                      // equip weapon container
    [SerializeField]
    UISprite[] mEquipWeaponSprite;                  // equip weapon sprite (by resources / alive resource)
    [SerializeField]
    UISprite[] mEquipGradeSprite;                   // rank style (by grade / alive resource)
    [SerializeField]
    UISprite[] mEquipBTN;                           // equip button (additional: need lang convert)

    [SerializeField]
    WeaponRandomPop mRandomPop;
    public UISprite weapon1;
    public UISprite weapon2;
    public UISprite weapon3;
    [SerializeField]
    WeaponSelectPop weaponSelectPop;                // equip popup

    [SerializeField]
    WeaponItemGrid mWeaponItemGrid;
    [SerializeField]
    WeaponInfoPop mWeaponInfoPop;                   // select item popup

    [SerializeField]
    GameObject mRandomWeaponBtn;                    // random button (additional: tutorial)
    [SerializeField]
    GameObject mEquipBtn;                           // equip button (additional: tutorial)


    void Awake() {
        UpdateSlot();       // update equip slot

        GoNextTutorial(3);  // next tutorial
    }
    /// <summary>
    /// Pushes each newly loaded level onto SceneMgr unless SceneMgr.Get() already returns that
    /// level. XButton later loads whatever SceneMgr.Pop() returns.
    /// </summary>
    void OnLevelWasLoaded(int _level) {
        if (SceneMgr.Get() != _level) {
            SceneMgr.Push(_level);
        }
    }

    /// <summary>
    /// Redraws from AppGameData.mInfoUser in three steps: one active slot per equipped weapon, then
    /// the equip button sprite for each purchased slot, then the item grid. It runs again after a
    /// slot purchase or a successful equip.
    /// </summary>
    void UpdateSlot() {
        int cnt = AppGameData.mInfoUser.weapons.Length;
        for (int i = 0; i < cnt; i++) {
            mEquipWeapon[i].SetActive(true);
            string weaponId = AppGameData.mInfoUser.weapons[i].weapon_id;
            mEquipWeaponSprite[i].spriteName = "wp_" + weaponId;
            mEquipWeaponSprite[i].MakePixelPerfect();
            // weapon_id is 1-based and GetGrade takes a 0-based index. The grade's position in
            // GOLD, SILVER, BRONZE plus one picks the medal. For example, id "5" graded SILVER
            // gives itemshop_medal02, and a grade not in the list gives itemshop_medal00.
            mEquipGradeSprite[i].spriteName = "itemshop_medal0" + (System.Array.IndexOf(new[] { "GOLD", "SILVER", "BRONZE" }, InfoWeaponData.GetGrade(int.Parse(weaponId) - 1)) + 1);
        }

        cnt = AppGameData.mInfoUser.slot;
        string path = "btn_equip";
        if (AppGameData.mSystemLanguage == SystemLanguage.Spanish) {
            path = "btn_equip_es";
        }
        // Starts at 1 because slot 0 always equips directly. With slot = 3, buttons 1 and 2 get
        // the equip sprite and any others keep their default.
        for (int i = 1; i < cnt; i++) {
            mEquipBTN[i].spriteName = path;
        }

        mWeaponItemGrid.Init(this);
    }

    void Update() {
        // Escape is ignored in any tutorial state strictly between NONE and END.
        if (Tutorial.CURR_STATE > Tutorial.eSTATE.NONE && Tutorial.CURR_STATE < Tutorial.eSTATE.END) { // in tutorial
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            XButton();
        }
    }

    void XButton() {
        SceneManager.LoadScene(SceneMgr.Pop());
    }

    void ClickEquip1() {
        EquipButton(0);
    }
    void ClickEquip2() {
        if (AppGameData.mInfoUser.slot >= 2)
            EquipButton(1);
        else
            OpenButton();
    }
    void ClickEquip3() {
        if (AppGameData.mInfoUser.slot >= 3)
            EquipButton(2);
        else
            OpenButton();
    }
    /// <summary>
    /// _idx is the 0-based slot. WeaponSelectPop reports true after a successful equip and false on
    /// cancel, so the tutorial advances to step 7 only on success and falls back to step 5 on
    /// cancel.
    /// </summary>
    void EquipButton(int _idx) {
        enabled = false;
        weaponSelectPop.Init(_idx, (bool _ret) => {
            enabled = true;

            if (_ret) {
                UpdateSlot();

                GoNextTutorial(7);  // next tutorial
            }
            else {
                if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON) {
                    mEquipBtn.SetActive(false);
                    GoNextTutorial(5);  // next tutorial
                }
            }
        });
    }
    void OpenButton() {
        enabled = false;

        // OK_CLOSE is cleared for this confirmation. The OK path restores it in buySlotServer and
        // the cancel path restores it here.
        Popup.OK_CLOSE = false;
        Popup.Show(Popup.MSG.SLOT_OPEN
            , () => { buySlotServer(); }
            , () => {
                enabled = true;
                Popup.OK_CLOSE = true;
            });
    }

    void buySlotServer() {
        enabled = false;

        Popup.OK_CLOSE = true;

        // Gems are checked locally against the configured price before any request. The server
        // reply then sets the gem and slot counts in NetBuySlotCall.
        if (UserData.gem < AppGameData.mConfig.slot_price) {
            Popup.Show(Popup.MSG.GEM_NOT_ENOUGH
                , () => { enabled = true; }
                , () => { enabled = true; });

            return;
        }

        WebManager.POST(WebManager.eTYPE.purchase_slot, string.Empty
            , NetBuySlotCall
            , () => { enabled = true; });
    }
    void NetBuySlotCall(string _json, Dictionary<string, object> _data) {
        UserData.gem = int.Parse(_data["money"].ToString());
        AppGameData.mInfoUser.slot = int.Parse(_data["slot"].ToString());

        LevelDisplay.Refresh();

        Popup.Close();

        UpdateSlot();

        enabled = true;
    }

    public void ClickItem(WeaponItem _data) {
        enabled = false;

        mWeaponInfoPop.Init(_data, () => {
            enabled = true;
        });
    }

    void RandomButton() {
        enabled = false;

        // The meat check applies only once the tutorial is complete, so the tutorial's draw from
        // step 4 always reaches the server. With too little meat, OK leaves for the MeatShop
        // scene.
        if (LevelDisplay.mInst.Meat < AppGameData.mConfig.gacha_normal_weapon_price && Tutorial.IsComplete) {
            Popup.Show(Popup.MSG.MEAT_NOT_ENOUGH
                , () => { SceneManager.LoadScene("MeatShop"); }
                , () => { enabled = true; });
        }
        else {
            WebManager.POST(WebManager.eTYPE.gacha_normal_weapon, string.Empty
                , NetGachaCall
                , () => { enabled = true; });
        }
    }
    void RandomGemButton() {
        enabled = false;

        if (UserData.gem < AppGameData.mConfig.gacha_premium_weapon_price) {
            Popup.Show(Popup.MSG.GEM_NOT_ENOUGH, () => {
                SceneManager.LoadScene("GemShop");
            }, () => { enabled = true; });
        }
        else {
            // OK_CLOSE stays off through the confirmation and the request. NetGachaCall restores
            // it on success, and the other callbacks restore it on failure or cancel.
            Popup.OK_CLOSE = false;
            Popup.Show(Popup.MSG.PREMIUM, () => {
                WebManager.POST(WebManager.eTYPE.gacha_premium_weapon, string.Empty
                    , NetGachaCall
                    , () => {
                        Popup.OK_CLOSE = true;
                        enabled = true;
                    });
            }, () => {
                Popup.OK_CLOSE = true;
                enabled = true;
            });
        }
    }
    void NetGachaCall(string _json, Dictionary<string, object> _data) {
        // The server's weapon_id is 1-based, while the result popup and data lookups take a
        // 0-based index, so "7" becomes 6.
        int id = int.Parse(_data["weapon_id"].ToString()) - 1;

        enabled = false;

        Popup.OK_CLOSE = true;

        // The user is reloaded before the result shows, so LevelDisplay and the item grid reflect
        // the draw. A failed reload only restores enabled.
        WebManager.GetUser(() => {

            Popup.Close();

            LevelDisplay.Refresh();

            mRandomPop.Init(id, () => {
                enabled = true;

                if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON) {
                    mEquipBtn.SetActive(false);
                    GoNextTutorial(5);  // next tutorial
                }
            });

            mWeaponItemGrid.Init(this);
        }, () => { enabled = true; });
    }

    /// <summary>
    /// Acts only in the WEAPON tutorial. Each step's completion callback starts the next action: 3
    /// hides the random button and shows 4; 4 re-shows the button and draws; 5 opens the equip
    /// popup for slot 0 and shows 6; 7 starts the game. Step 6 has no follow-up here.
    /// </summary>
    void GoNextTutorial(int _step) {
        if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON) {
            Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON, _step, () => {
                if (_step == 3) {
                    mRandomWeaponBtn.SetActive(false);
                    GoNextTutorial(4);  // next tutorial
                }
                else if (_step == 4) {
                    Tutorial.Instance.Hide();

                    mRandomWeaponBtn.SetActive(true);

                    RandomButton();
                }
                else if (_step == 5) {
                    ClickEquip1();

                    mEquipBtn.SetActive(true);

                    GoNextTutorial(6);  // next tutorial
                }
                else if (_step == 7) {
                    enabled = false;

                    WebManager.GameStart(() => { enabled = true; });
                }
            });
        }
    }
}
