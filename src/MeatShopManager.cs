/*
 * Sells meat packs and an axe for gems from a shop screen. A button handler picks a pack index,
 * and the gem balance is checked against the price from config. If gems are short, a popup offers
 * the GemShop scene; otherwise a confirm popup appears, and confirming posts a purchase whose
 * reply overwrites the local meat or axe count and the gem count. The component disables itself
 * while a popup or request is open, so Unity stops calling Update and Escape does nothing until a
 * callback re-enables it.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MeatShopManager : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(SceneMgr.Get());
        }
    }

    void X_Button()
    {
        SceneManager.LoadScene(SceneMgr.Get());
    }

    /// <summary>
    /// Finds a config shop entry. "axe" matches the entry whose type is "life" and ignores _idx.
    /// Any other type matches id "M" plus _idx + 1, so index 2 looks for "M3". With no match, a
    /// blank entry with price 0 is returned, so GetCost gives 0 and the gem check passes.
    /// </summary>
    InfoShop GetInfo(string _type, int _idx)
    {
        // axe(life) 검사
        if(_type == "axe")
        {
            _type = "life";
            foreach(InfoShop info in AppGameData.mConfig.shop)
            {
                if(info.type == _type)
                    return info;
            }
        }
        else
        {
            string tempID = "M" + (_idx + 1);
            foreach(InfoShop info in AppGameData.mConfig.shop)
            {
                if(info.id == tempID)
                    return info;
            }
        }

        InfoShop temp = new InfoShop();
        temp.id = string.Empty;
        temp.type = string.Empty;
        temp.price = 0;
        temp.value = 0;

        return temp;
    }

    int GetCost(string _type, int _idx)
    {
        return GetInfo(_type, _idx).price;
    }

    string GetID(string _type, int _idx)
    {
        return GetInfo(_type, _idx).id;
    }

    /// <summary>
    /// These handlers map to pack indices 0 to 5, which GetInfo turns into ids M1 to M6; the price
    /// comes from config, not from the method name.
    /// </summary>
    void Gem10()
    {
        BuyMeat(0);
    }
    void Gem50()
    {
        BuyMeat(1);
    }
    void Gem120()
    {
        BuyMeat(2);
    }
    void Gem250()
    {
        BuyMeat(3);
    }
    void Gem500()
    {
        BuyMeat(4);
    }
    void Gem1000()
    {
        BuyMeat(5);
    }

    void AxeBuy()
    {
        // Only a strictly smaller balance counts as too little, so a balance equal to the price
        // goes on to confirmation.
        if(UserData.gem < GetCost("axe", 0))
        {
            popShop();
        }
        else
        {
            popInfo("axe", 0);
        }
    }

    

    void BuyMeat(int _idx)
    {
        if(UserData.gem < GetCost("meat",_idx))
        {
            popShop();
        }
        else
        {
            popInfo("meat", _idx);
        }
    }

    void popInfo(string _type, int _idx)
    {
        // The cancel callback re-enables the component; the confirm path leaves it off until the
        // request finishes.
        enabled = false;

        // OK_CLOSE stays false while this confirm popup is open and is set back to true on cancel
        // or when the request starts.
        Popup.OK_CLOSE = false;
        if(_type == "meat")
        {
            Popup.Show(Popup.MSG.MEAT_BUY, ()=> {
                NetBuyMeat(_idx);
                

            }, () => {

                enabled = true;
                Popup.OK_CLOSE = true;
            });
        }
        else
        {
            Popup.Show(Popup.MSG.AXE_BUY, ()=> {
                NetBuyAxe();


            }, () => {

                enabled = true;
                Popup.OK_CLOSE = true;
            });
        }
    }

    void popShop()
    {
        enabled = false;

        Popup.Show(Popup.MSG.GEM_NOT_ENOUGH, () => {

            // The scene changes here, so this path never re-enables the component.
            SceneManager.LoadScene("GemShop");

        }, () => {

            enabled = true;
        });
    }

    void NetBuyMeat(int _id)
    {
        enabled = false;

        Popup.OK_CLOSE = true;

        // WebManager keeps parameters between calls, so they are cleared before this request's
        // item id is added.
        WebManager.ClearParam();
        WebManager.AddParam("item_id", GetID("meat", _id));
        // The failure callback only re-enables the component; success goes to NetBuyMeatCall.
        WebManager.POST(WebManager.eTYPE.purchase_coin, WebManager.PARAM_TO_STR, NetBuyMeatCall, ()=> { enabled = true; });
    }

    void NetBuyAxe()
    {
        enabled = false;

        Popup.OK_CLOSE = true;

        WebManager.ClearParam();
        WebManager.AddParam("item_id", GetID("axe", 0));
        WebManager.POST(WebManager.eTYPE.purchase_life, WebManager.PARAM_TO_STR, NetBuyAxeCall, ()=> { enabled = true; });
    }

    void NetBuyMeatCall(string _json, Dictionary<string, object> _data)
    {
        enabled = true;

        // The server's totals replace the local ones: "coin" becomes meat and "money" becomes
        // gems. int.Parse throws if a key holds no number.
        UserData.meat = int.Parse(_data["coin"].ToString());
        UserData.gem = int.Parse(_data["money"].ToString());
        LevelDisplay.Refresh();
        Popup.Close();
    }

    void NetBuyAxeCall(string _json, Dictionary<string, object> _data)
    {
        enabled = true;

        UserData.axe = int.Parse(_data["life"].ToString());
        UserData.gem = int.Parse(_data["money"].ToString());
        LevelDisplay.Refresh();
        Popup.Close();
    }
}
