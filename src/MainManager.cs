/*
 * Runs the main map screen. On start it initializes the axe timer and displays and starts
 * background music if it isn't playing. It then places twenty stage monster buttons and the player
 * and friend pictures for each stage, restores the drag panel's scroll and runs the current
 * tutorial step. The panel position and clip are static, so they persist across scene loads:
 * Update records them every frame and Start applies them when the scene opens again. Request
 * buttons disable this component while a web call runs. Monster buttons get this component so they
 * can do the same during their own requests.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class MainManager : MonoBehaviour
{
    public AxeDisplay axeDisplay;
    [SerializeField]
    private Transform mGroupMon;
    [SerializeField]
    private GameObject mMonsterPrefab;
    [SerializeField]
    private Transform mGroupPic;
    [SerializeField]
    private GameObject mPicturePrefab;
    [SerializeField]
    private UIPanel mDragPanel;
    [SerializeField]
    private GameObject mReadyBtn;

    /// <summary>
    /// These are static so they outlive the scene. Both being zero means no scroll state has been
    /// saved yet.
    /// </summary>
    public static Vector3 mPanelPos = Vector3.zero;
    public static Vector4 mPanelClip = Vector4.zero;

    void Awake()
    {
    }

	void Start ()
    {
        AxeTimer.Init();

        axeDisplay.Init();
        LevelDisplay.Refresh();

        if (!SoundManager.GetInstance().IsBGMPlay())
        {
            SoundManager.GetInstance().BGMStart();
        }

        LoadMon();
        LoadPic();

        // On the first load, the panel's own position and clip become the saved state. On later
        // loads the last recorded values are put back, so returning to the map keeps the scroll.
        if (mPanelPos == Vector3.zero && mPanelClip == Vector4.zero)
        {
            mPanelPos = mDragPanel.transform.localPosition;
            mPanelClip = mDragPanel.clipRange;
        }
        else
        {
            mDragPanel.transform.localPosition = mPanelPos;
            mDragPanel.clipRange = mPanelClip;
        }

        // Moves the tutorial on one step: IDLE takes the saved step, CONTROL goes to FRUIT, FRUIT
        // goes to WEAPON, and any other state goes to COMPLETE.
        if (Tutorial.IsComplete == false)
        {
            if (Tutorial.CURR_STATE == Tutorial.eSTATE.IDLE)
            {
                Tutorial.CURR_STATE = Tutorial.SAVE_STATE;
            }
            else if (Tutorial.CURR_STATE == Tutorial.eSTATE.IDLE)
            {
                Tutorial.CURR_STATE = Tutorial.eSTATE.CONTROL;
            }
            else if (Tutorial.CURR_STATE == Tutorial.eSTATE.CONTROL)
            {
                Tutorial.CURR_STATE = Tutorial.eSTATE.FRUIT;
            }
            else if (Tutorial.CURR_STATE == Tutorial.eSTATE.FRUIT)
            {
                Tutorial.CURR_STATE = Tutorial.eSTATE.WEAPON;
            }
            else
            {
                Tutorial.CURR_STATE = Tutorial.eSTATE.COMPLETE;
            }

            if (Tutorial.CURR_STATE == Tutorial.eSTATE.CONTROL)
            {
                // Update is turned off while the control tutorial shows and stays off until the
                // game-start request calls back.
                Tutorial.Instance.Show(Tutorial.eSTATE.CONTROL, 0, delegate () {
                    enabled = false;
                    WebManager.GameStart(delegate () {
                        enabled = true;
                    });
                });
            }
            else if (Tutorial.CURR_STATE == Tutorial.eSTATE.FRUIT)
            {
                // The fruit and weapon steps hide the ready button, show two tutorial pages one
                // after the other, and then send the player to the item shop.
                mReadyBtn.SetActive(false);
                Tutorial.Instance.Show(Tutorial.eSTATE.FRUIT, 0, delegate () {
                    Tutorial.Instance.Show(Tutorial.eSTATE.FRUIT, 1, delegate () {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("ItemShop");
                    });
                });
            }
            else if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON)
            {
                mReadyBtn.SetActive(false);
                Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON, 0, delegate () {
                    Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON, 1, delegate () {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("ItemShop");
                    });
                });
            }
        }
    }

    void OnLevelWasLoaded(int _level)
    {
        // The level is pushed only when it differs from what SceneMgr.Get returns, so reloading
        // the same scene doesn't stack it twice.
        if (SceneMgr.Get() != _level)
        {
            SceneMgr.Push(_level);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Disabling stops Update, so further Escape presses can't open more popups. Cancelling
            // the popup re-enables it, and confirming calls Util.Exit.
            enabled = false;
            Popup.Show(Popup.MSG.EXIT, Util.Exit, delegate () { enabled = true; });
        }

        // Recorded every frame so the statics hold the latest drag position whenever the scene is
        // left.
        mPanelPos = mDragPanel.transform.localPosition;
        mPanelClip = mDragPanel.clipRange;
    }

    private void SendAxeButton()
    {
        // The request buttons below share one pattern. Input is off while the request runs, the
        // success callback loads the next scene, and the failure callback turns this component
        // back on.
        enabled = false;
        WebManager.GetGameFriend(
            delegate () {
                UnityEngine.SceneManagement.SceneManager.LoadScene("HelpFriends");
            },
            delegate () {
                enabled = true;
            });
    }

    private void MessageButton()
    {
        enabled = false;
        WebManager.GetMessageBox(
            delegate () {
                UnityEngine.SceneManagement.SceneManager.LoadScene("MessageBox");
            },
            delegate () {
                enabled = true;
            });
    }

    private void SettingButton()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Setting");
    }

    private void DailyMissionButton()
    {
    }

    private void InviteButton()
    {
        enabled = false;
        WebManager.GetFriend( 
            delegate () {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Invite");
            },
            delegate () {
                enabled = true;
            });
    }

    private void ReadyButton()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("ItemShop");
    }

    private void ShopButton()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("WeaponShop");
    }

    void LoadMon()
    {
        // Both tables hold twenty entries, one per stage, to match the loop bound. Index i is
        // stage i + 1.
        float[] _x = new float[] {
            163.5f,     -175f,      40f,
            155.5f,     -139.5f,    22f,
            170.5f,     -161f,      52f,
            175.5f,     -145f,      25f,
            170.5f,     -161.5f,    49.5f,
            175f,       -126f,      29f,
            160.5f,     -127.5f
        };
        float[] _y = new float[] {
            -230f,      -187.5f,    -42f,
            153f,       140f,       344.5f,
            498.5f,     542.5f,     689f,
            883.5f,     872f,       1077f, 
            1240.5f,    1276f,      1424.5f, 
            1620f,      1606.5f,    1810f,
            1972.5f,    1974f
        };
        for (var i = 0; i < 20; ++i)
        {
            GameObject _objMon = Instantiate<GameObject>(mMonsterPrefab);
            _objMon.transform.parent = mGroupMon;
            _objMon.transform.localScale = Vector3.one;
            _objMon.transform.localPosition = new Vector3(_x[i], _y[i], -1.0f);
            // Init gives each button this manager and its index. The button derives its sprite,
            // depth and visibility from that index.
            _objMon.GetComponent<MonsterButton>().Init(this, i);
        }
    }

    void LoadPic()
    {
        float[] _x = new float[] {
            210, -125, 92, 
            218, -97, 72, 
            215, -120, 97, 
            218, -89, 81, 
            216, -119, 98, 
            220, -87, 79, 
            213, -91
        };
        float[] _y = new float[] {
            -247, -206, -58, 
            136, 121, 326, 
            480, 523, 671, 
            863, 849, 1056, 
            1218, 1260, 1407,
            1602, 1589, 1782, 
            1952, 1953
        };

        int _candidate = 0; //다른 사람들 중에서 Stage번호가 일치하는 녀석
        List<InfoFriend> _friends = new List<InfoFriend>();

        int _stageNumber = 0;
        // For each stage, first adds the player if currently on it, then game friends on it,
        // stopping once three are counted. At most three pictures therefore stack on one stage.
        for (var i = 0; i < 20; ++i)
        {
            _candidate = 0;
            _stageNumber = i + 1;
            if (UserData.stage == _stageNumber)
            {
                InfoFriend _me = new InfoFriend();
                _me.user_id = UserData.userId;
                _me.picture = UserData.pictureUrl;

                _friends.Add(_me);
                ++_candidate;
            }

            foreach (InfoFriend _friend in UserData.GAME_FRIENDS)
            {
                if (i + 1 == _friend.stage)
                {
                    _friends.Add(_friend);
                    ++_candidate;

                    if (_candidate >= 3)
                    {
                        break;
                    }
                }
            }
            if (_friends.Count == 1)
            {
                GameObject _objPic = Instantiate<GameObject>(mPicturePrefab);
                _objPic.transform.parent = mGroupPic;
                _objPic.transform.localPosition = new Vector3(_x[i], _y[i], 0);
                _objPic.transform.localScale = new Vector3(48.0f, 48.0f, 1.0f);
                UITexture _texture = _objPic.GetComponent<UITexture>();
                PictureManager.GetInstance().SetTexture(_friends[0].user_id, _texture, _friends[0].picture);
            }
            else
            {
                // With 3 entries, _loop is 2 and pictures are made for j = 2, 1 and 0. Their
                // offsets are 8, 4 and 0 units in x and y, with z 0.2, 0.1 and 0, so entry 0 (the
                // player when present) sits at the base spot. With no entries, _loop is -1 and
                // nothing is made.
                int _loop = Mathf.Min(2, _friends.Count - 1);
                for (int j = _loop; j >= 0; --j)
                {
                    GameObject _objPic = Instantiate<GameObject>(mPicturePrefab);
                    _objPic.transform.parent = mGroupPic;
                    _objPic.transform.localPosition = new Vector3(_x[i] + j * 4.0f, _y[i] + j * 4.0f, 0.1f * j);
                    _objPic.transform.localScale = new Vector3(48.0f, 48.0f, 1.0f);
                    UITexture _texture = _objPic.GetComponent<UITexture>();
                    PictureManager.GetInstance().SetTexture(_friends[j].user_id, _texture, _friends[j].picture);
                }
            }

            // Cleared so each stage starts from an empty list.
            _friends.Clear();
        }
        _friends = null;
    }
}
