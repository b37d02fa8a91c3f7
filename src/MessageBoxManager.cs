/*
 * Shows the gift inbox in a recycling drag panel and loads sender pictures for rows near the
 * visible ones. LoadMessage copies the inbox into mList, and the panel's fill callback reads it by
 * index for each MessageItem row. Pictures are Materials in mPictures, keyed by list index and
 * first given mBasePic. LoadPic keeps only a window around the active rows, and DeleteItem shifts
 * keys down so they stay aligned with mList. Claiming one gift from a MessageItem or all gifts
 * here ends in SetData, which copies the server's counts into user data.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MessageBoxManager : MonoBehaviour 
{
    public GameObject           pfMsgItem;
    public UIDraggablePanel2    mDragPanel;
    public UIGrid               mUIGrid;
    public UILabel              mNoMSG;
    public BoxCollider          mGetAllBtnBoxCollider;
    public UISprite             mGetAllBtn;

    [SerializeField]
    private Texture2D           mBasePic;

    List<InfoInbox>             mList;
    Dictionary<int, Material>   mPictures;
    Shader                      mShaderPic;

    void Awake()
    {
        mPictures = new Dictionary<int, Material>();
        // Every picture Material is built on this shader; Shader.Find returns null for a shader
        // not included in the build.
        mShaderPic = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
    }

    void Start ()
    {
        LoadMessage();
    }

    void OnLevelWasLoaded(int _level)
    {
        // Records the loaded scene with SceneMgr unless SceneMgr.Get() already returns it, so the
        // same scene is not pushed twice and BackButton's Pop can return to the scene before.
        if (SceneMgr.Get() != _level)
            SceneMgr.Push(_level);
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

    void LoadMessage()
    {
        
        InfoInbox[] inbox = AppGameData.mInboxList.inbox;

        // With an empty inbox, only the no-messages text, in Spanish, Korean or English by system
        // language, and a disabled claim-all button are set up. mList is never created and no
        // pictures load.
        if (inbox.Length <= 0)
        {
            SystemLanguage sys = AppGameData.mSystemLanguage;
            Util.Log("MessageBoxManager LoadMessage syslang = " + sys.ToString());
            if(sys == SystemLanguage.Spanish)
            {
                mNoMSG.text = "No hay mensajes para mostrar.";
            }
            else if(sys == SystemLanguage.Korean)
            {
                mNoMSG.text = "받은 메세지가 없습니다.";
            }
            else
            {
                mNoMSG.text = "There are no messages to display.";
            }
            SetDisableAllBtn();
            mDragPanel.disableDragIfFits = true;
            return;
        }
        


        mList = new List<InfoInbox>();


        for(int i = 0; i < inbox.Length ; i++)
        {
            mList.Add(inbox[i]);
        }

        mNoMSG.gameObject.SetActive(false);
        mDragPanel.onDragFinished   = OnDragFinished;


        // The fill callback indexes mList, so mList must already hold every message before Init.
        mDragPanel.Init(inbox.Length, (UIListItem item, int index)=>
        {
            MessageItem itemTemp = item.Target.GetComponent<MessageItem>();


            itemTemp.Set(this, index, mList[index]);
        });


        mUIGrid.Reposition();
        mDragPanel.ResetPosition();

        // With fewer than six messages, dragging is switched off when the rows fit.
        if (inbox.Length < 6)
        {
            mDragPanel.disableDragIfFits = true;
        }

        // Runs after the grid is positioned because it reads the indices of the active grid rows.
        LoadPic();
    }


    public void BackButton()
    {
        SceneManager.LoadScene(SceneMgr.Pop());
    }

    void ClickGetAll()
    {
        enabled = false;
        WebManager.POST(WebManager.eTYPE.receive_gift_all, string.Empty, ReceiveCall, () => { enabled = true; });
    }

    void ReceiveCall(string _json, Dictionary<string, object> _data)
    {
        SetData(_data);
        SetDisableAllBtn();
        mDragPanel.RemoveAll();
    }
    void SetDisableAllBtn()
    {
        mGetAllBtnBoxCollider.enabled = false;
        mGetAllBtn.spriteName = "btn_get_b";
    }

    /// <summary>
    /// Returns as soon as one active MessageItem row is found; only a grid with none left disables
    /// claim-all.
    /// </summary>
    public void CheckAllBtn()
    {
        Transform trGrid = mUIGrid.transform;
        MessageItem item = null;
        for (int i = 0; i < trGrid.childCount; ++i)
        {
            item = trGrid.GetChild(i).GetComponent<MessageItem>();
           
            if ((item != null) && (item.gameObject.activeSelf))
                return;
        }
        SetDisableAllBtn();
    }

    public void SetData(Dictionary<string, object> _data)
    {
        enabled = true;

        // int.Parse throws if any of these keys is missing from the reply or holds no number.
        UserData.gem = int.Parse(_data["money"].ToString());
        UserData.meat = int.Parse(_data["coin"].ToString());
        UserData.axe = int.Parse(_data["life"].ToString());

        InfoUser temp = AppGameData.mInfoUser;

        temp.final_attack = int.Parse(_data["final_attack"].ToString());
        temp.time_boost = int.Parse(_data["time_boost"].ToString());
        temp.double_bombs = int.Parse(_data["double_bombs"].ToString());
        temp.start_fever = int.Parse(_data["start_fever"].ToString());
        temp.multiple_boost = int.Parse(_data["multiple_boost"].ToString());
        temp.easy_combo = int.Parse(_data["easy_combo"].ToString());
        temp.with_a_friend = int.Parse(_data["with_a_friend"].ToString());
        
        LevelDisplay.Refresh();
        CheckAllBtn();
    }

    /// <summary>
    /// Removes a row and keeps mPictures keys aligned with mList. Example: keys 3 to 8, delete
    /// index 5. itemCount becomes 9, keys 5 to 7 take the Materials of 6 to 8, and key 8 is
    /// removed, leaving 3 to 7. If the deleted index is the highest key, the loop does not run and
    /// that key is removed.
    /// </summary>
    public void DeleteItem(UIListItem _item)
    {
        int itemIndex = _item.Index;
        if (mPictures.ContainsKey(itemIndex))
            Destroy(mPictures[itemIndex]);

        // The keys run from LoadPic's window start to itemCount - 1.
        int itemCount = 0;
        foreach (int key in mPictures.Keys)
            itemCount = Mathf.Max(itemCount, key + 1);

        for (int i = itemIndex; i < itemCount - 1; ++i)
        {
            mPictures[i] = mPictures[i + 1];
        }
        if (itemCount >= 1)
            mPictures.Remove(itemCount - 1);

        mList.RemoveAt(itemIndex);

        mDragPanel.ItemCount = mList.Count;
        mDragPanel.SetTemplate(mList.Count);

        mDragPanel.RemoveItem(_item);


        if(mList.Count < 6)
        {
            mDragPanel.ResetPosition();
            mDragPanel.disableDragIfFits = true;
        }
    }

    /// <summary>
    /// Keeps Materials only for indices within ten of the active rows. Example: active rows 12 to
    /// 17 in a list of 20 give a window of 2 to 19, because the end is clamped to mList.Count - 1.
    /// With no active rows, intStart stays near int.MaxValue, so every cached Material is destroyed
    /// and none is loaded.
    /// </summary>
    public void LoadPic()
    {
        Transform trGrid = mUIGrid.transform;
        int trGridChildCount = trGrid.childCount;
        int intStart = int.MaxValue;
        int intEnd = 0;
        for (int i = 0; i < trGridChildCount; ++i)
        {
            MessageItem item = trGrid.GetChild(i).GetComponent<MessageItem>();
            if (item.gameObject.activeSelf == false)
                continue;

            if (item.ListItem.Index <= intStart)
                intStart = item.ListItem.Index;

            if (item.ListItem.Index >= intEnd)
                intEnd = item.ListItem.Index;
        }

        intStart -= 10;
        if (intStart <= 0)
            intStart = 0;

        intEnd += 10;
        if (intEnd >= mList.Count - 1)
            intEnd = mList.Count - 1;

        // The keys are copied first because removing from a Dictionary while enumerating it
        // throws.
        foreach (int i in new List<int>(mPictures.Keys))
        {
            if (i < intStart || i > intEnd)
            {
                if (mPictures.ContainsKey(i))
                {
                    Destroy(mPictures[i]);
                    mPictures.Remove(i);
                }
            }
        }

        PictureManager pic = PictureManager.GetInstance();
        for (int i = intStart; i <= intEnd; ++i)
        {
            if(mPictures.ContainsKey(i) == false)
            {
                // A new Material shows the base picture until a download, if any, replaces its
                // texture.
                mPictures.Add(i, new Material(mShaderPic));
                mPictures[i].mainTexture = mBasePic;

                LoadPic(i);
            }
            else
            {
                SetPic(i);
            }
        }
    }




    /// <summary>
    /// Only messages with a sender id start a PictureManager download, which fills the Material and
    /// then shows it. Other messages show the base picture at once.
    /// </summary>
    private void LoadPic(int _idx)
    {
        if(string.IsNullOrEmpty(mList[_idx].from_user_id) == false)
        {
            StartCoroutine(PictureManager.GetInstance().LoadPicture(mList[_idx].from_user_id, mPictures[_idx]
                , ()=>
                {
                    SetPic(_idx);
                }));
        }
        else
            SetPic(_idx);


    }

    /// <summary>
    /// Applies the Material to the active row showing that index; if that row has scrolled away,
    /// nothing is changed.
    /// </summary>
    private void SetPic(int _idx)
    {
        Transform trGrid = mUIGrid.transform;
        int count = trGrid.childCount;
        for (int i = 0; i < count; ++i)
        {
            MessageItem item = trGrid.GetChild(i).GetComponent<MessageItem>();
            if (item.gameObject.activeSelf == false)
                continue;

            if (item.ListItem.Index == _idx)
            {
                item.SetPicture(mPictures[_idx]);
                break;
            }
        }
    }


    void OnDragFinished()
    {
        LoadPic();
    }



    /// <summary>
    /// Falls back to the base picture when the index has no cached Material, such as outside
    /// LoadPic's window.
    /// </summary>
    public Texture GetTexture(int _idx)
    {
        if(mPictures.ContainsKey(_idx) == false)
        {
            return mBasePic;
        }

        return mPictures[_idx].mainTexture;
    }
}
