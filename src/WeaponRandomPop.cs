/*
 * Shows the result of a weapon draw. Init fills in the weapon's sprite, name, level and power, and
 * then RandomAni flips the action sprite between p1 and p2 before swapping the in-progress placard
 * for the result and spinning the spot light. Closing is accepted only once the result is visible,
 * after which the coroutines stop and the caller's callback runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class WeaponRandomPop : MonoBehaviour {

    [SerializeField]
    GameObject mIng;            // ing placard (and spot)
    [SerializeField]
    GameObject mResult;         // result placard
    [SerializeField]
    Transform mSpotLight;       // spot light

    public UISprite weaponSprite;
    public UISprite weaponGrade;
    public UILabel weaponName;
    public UILabel mPrevPower;
    public UILabel mDash;
    public UILabel mCurrPower;
    public UILabel mCurrLv;
    public UISprite spriteAction;
    public GameObject spirteA;
    public GameObject Labels;
    public GameObject close;

    string weaponRPopSprite;
    /// <summary>
    /// Takes the 1-based weapon number as a string and prefixes it with wp_, so 7 becomes wp_7.
    /// </summary>
    public string WeaponRsprite {
        get { return weaponRPopSprite; }
        set {
            weaponRPopSprite = value;
            weaponSprite.spriteName = "wp_" + weaponRPopSprite;
            weaponSprite.MakePixelPerfect();
        }
    }
    string weaponRPopGrade;
    public string WeaponRGrade {
        get { return weaponRPopGrade; }
        set {
            weaponRPopGrade = value;
            weaponGrade.spriteName = weaponRPopGrade;
        }
    }
    string weaponRPopName;
    public string WeaponRName {
        get { return weaponRPopName; }
        set {
            weaponRPopName = value;
            weaponName.text = weaponRPopName;
        }
    }

    private Action mOnComplete;


    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            closeButton();
        }
    }

    /// <summary>
    /// _weaponId is the 0-based index, and the sprite needs it plus one. Setting enabled lets
    /// Update watch Escape again.
    /// </summary>
    public void Init(int _weaponId, Action _onComplete) {
        mOnComplete = _onComplete;

        enabled = true;
        gameObject.SetActive(true);

        int currLv;
        currLv = UserData.GetWeaponLv(_weaponId);
        WeaponRsprite = "" + (_weaponId + 1);
        WeaponRName = InfoWeaponData.GetName(_weaponId);
        /* Lv <= 1 -> only the current power is shown (ex : "POWER 10")
         * Lv >= 2 -> level and previous -> current power are shown (ex : "x3", "9 -> 10") */
        if (currLv <= 1) {
            mCurrLv.text = "";
            mDash.text = "POWER " + InfoWeaponData.GetPow(_weaponId, currLv);
            mPrevPower.gameObject.SetActive(false);
            mCurrPower.gameObject.SetActive(false);
        }
        else { // not weaponLv 0 or 1  -> x3 9->10
            mCurrLv.text = "x" + currLv;
            mDash.text = "->";
            mPrevPower.gameObject.SetActive(true);
            mPrevPower.text = "" + InfoWeaponData.GetPow(_weaponId, currLv - 1);
            mCurrPower.gameObject.SetActive(true);
            mCurrPower.text = "" + InfoWeaponData.GetPow(_weaponId, currLv);
        }
        // A grade outside the three known names leaves the previous grade sprite in place.
        string grade = InfoWeaponData.GetGrade(_weaponId);
        if (grade == "GOLD") {
            WeaponRGrade = "gold-star";
        }
        else if (grade == "SILVER") {
            WeaponRGrade = "silver-star";
        }
        else if (grade == "BRONZE") {
            WeaponRGrade = "copper-star";
        }

        spriteAction.spriteName = "p1";
        spriteAction.MakePixelPerfect();

        mIng.SetActive(true);
        mResult.SetActive(false);

        StartCoroutine(RandomAni());
    }
    /// <summary>
    /// Timing is p1 for 1 s, then p2, p1 and p2 for 0.5 s each, 2.5 s in all before the result
    /// shows.
    /// </summary>
    IEnumerator RandomAni() {
        yield return new WaitForSeconds(1f);

        spriteAction.spriteName = "p2";
        spriteAction.MakePixelPerfect();

        yield return new WaitForSeconds(0.5f);

        spriteAction.spriteName = "p1";
        spriteAction.MakePixelPerfect();

        yield return new WaitForSeconds(0.5f);

        spriteAction.spriteName = "p2";
        spriteAction.MakePixelPerfect();

        yield return new WaitForSeconds(0.5f);

        mIng.SetActive(false);
        mResult.SetActive(true);

        StartCoroutine(UpdateLight());
    }

    /// <summary>
    /// Turns the light 2 degrees per frame by starting a fresh copy of itself each frame. The chain
    /// ends only with StopAllCoroutines or when the object is deactivated.
    /// </summary>
    IEnumerator UpdateLight() {
        yield return new WaitForEndOfFrame();

        mSpotLight.Rotate(Vector3.back, 2f);

        StartCoroutine(UpdateLight());
    }

    /// <summary>
    /// Escape during the animation does nothing, so the result cannot be skipped.
    /// </summary>
    void closeButton() {
        if (!mResult.activeSelf) {
            return;
        }

        StopAllCoroutines();

        gameObject.SetActive(false);

        if (mOnComplete != null) {
            mOnComplete();
        }
    }
}
