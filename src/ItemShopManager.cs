/*
 * Drives the item shop shown before a game. At start it builds the booster buttons from the saved
 * Booster selection and per-type counts and costs, fills the weapon and fruit panels, and copies
 * them onto the Tutorial overlay during the WEAPON or FRUIT steps. Toggling a booster calls
 * CheckMeat, which re-prices the whole selection through boosterAllBtn, rolls the toggle back if
 * meat would go negative, and animates the shown meat toward what is left. Popups and web requests
 * disable this component, so Update ignores Escape until their callbacks re-enable it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Game;



public class ItemShopManager : MonoBehaviour
{
	#region Tutorial
	public GameObject ob_start;
    #endregion

    #region Sprite
    public UISprite freeLuckySpinImg;
    public UISprite upGradeSprite;
    #endregion

    #region UILabel
    public UILabel lFruitLevel;
	public UILabel lFruitDamage;
	public UILabel lFruitMeat;
	public UILabel lFruitState;
    #endregion

    public AxeDisplay axeDisplay;
	public LevelDisplay levelDisplay;
	public BoosterButton[] boosterBtns;
    public BoosterAllButton boosterAllBtn;
    #region WeaponUI
    [SerializeField]
    private GameObject[] mWeapon;
    [SerializeField]
    private UISprite[] mWeaponSprite;
    [SerializeField]
    private UISprite[] mWeaponGrade;
    #endregion
    private Dictionary<string, int> weaponData;

	/// <summary>
	/// The meat value the display is animating toward. CheckMeat measures each change from it, and
	/// LoadBoosterData resets it from the display.
	/// </summary>
	private int mMeat;

    [SerializeField]
    GameObject mWeaponShopBtn;
    [SerializeField]
    GameObject mUpgradeBtn;
    [SerializeField]
    GameObject mStartBtn;
	[SerializeField]
	UILabel mBoostExplain;

	public float MoveSpeed = 2f;
	public float _speed = 1.5f;

    void Start()
    {
        CheckTutorial(2);
        AxeTimer.Init();
        axeDisplay.Init();
		LoadBoosterData();
		UpdateWeaponData();
		
		UpdateFruitData();
		
		if( !SoundManager.GetInstance().IsBGMPlay() )
		{
			SoundManager.GetInstance().BGMStart();
		}

		SystemLanguage language = AppGameData.mSystemLanguage;
		Util.Log("ItemShopManager start syslang = " + AppGameData.mSystemLanguage.ToString());
		if(language == SystemLanguage.Spanish) {
			mBoostExplain.text = "Selecciona los elementos que quieres utilizar en el juego.";
		} else if(language == SystemLanguage.Korean) {
			mBoostExplain.text = "사용할 아이템을 선택해 주세요.";
		} else  {
			mBoostExplain.text = "Please select the items you want to use in the game.";
		}
	}

	void OnLevelWasLoaded(int _level)
	{
		// Pushes the loaded scene index only when it differs from what SceneMgr.Get() returns, so
		// reloading the current scene adds no duplicate entry.
		if( SceneMgr.Get() != _level )
		{
			SceneMgr.Push(_level);
		}
	}

    /*
    * 최초 부스터 선언
    */
	void LoadBoosterData()
	{
		Booster data = (Booster)UserData.GetData("BOOSTER");
		boosterAllBtn.IsLock = false;
		// Without game friends, the friend and ALL options are switched off in the saved data.
		// Button 0 and the all button are locked before the loop assigns their type, cost and
		// check.
		if( UserData.GAME_FRIENDS.Count <= 0 )
        {
			data.SetOption( Booster.eTYPE.WITH_A_FRIEND, false );
			// ALL의 경우 전체 시작시 친구 부스터 ON
            // 친구가 없다면 이도 OFF
            data.SetOption(Booster.eTYPE.ALL, false);
            boosterBtns[0].IsLock = true;
            boosterAllBtn.IsLock = true;
        }

        int cnt = 0;
		int cost = 0;
		Booster.eTYPE eType = Booster.eTYPE.WITH_A_FRIEND;
		for( int i = 0; i < boosterBtns.Length; ++i )
		{
			eType = (Booster.eTYPE)i;
			cost = Booster.GetCost( eType );
			cnt = Booster.GetCount( eType );
			boosterBtns[i].COUNT = cnt;
			// An owned booster is free: with a count of 2 the cost is set to 0 and the label shows
			// FREE. The shop price appears only when none are left.
			if( cnt <= 0 )
			{
				boosterBtns[i].Cost = cost;
			} else
			{
				boosterBtns[i].Cost = 0;
			}
			boosterBtns[i].BoosterType = eType;

            boosterBtns[i].BoosterExplain = Booster.GetExplain( eType );
            boosterBtns[i].BoosterTitle = Booster.GetTitle( eType );
            
			boosterBtns[i].Check = data.GetOption( eType );
			boosterBtns[i].mItemShopManager = this;
			// The lock is cleared only after BoosterType and Check have used it, so a locked
			// button keeps its off sprite, its disabled collider and its unchecked state.
			boosterBtns[i].IsLock = false;
		}

		cnt = Booster.GetCount( Booster.eTYPE.ALL );
		boosterAllBtn.BoosterType = Booster.eTYPE.ALL;
		boosterAllBtn.COUNT = cnt;
		if( cnt <= 0 )
		{
			boosterAllBtn.Cost = Booster.GetCostAllBooster();
		} else
		{
			boosterAllBtn.Cost = 0;
		}

        boosterAllBtn.BoosterExplain = Booster.GetExplain(Booster.eTYPE.ALL);
        boosterAllBtn.BoosterTitle = Booster.GetTitle(Booster.eTYPE.ALL);
        
		boosterAllBtn.mItemShopManager = this;
		boosterAllBtn.Check = data.GetOption( Booster.eTYPE.ALL );
    
        data = boosterAllBtn.GetBoosterSetting();
        
		levelDisplay.ResetAll();
		// Takes the freshly reset display value as the baseline for later CheckMeat animations.
		mMeat = levelDisplay.Meat;
    }

    /*
     * 도감 정보 로드 함수
     */
    void UpdateWeaponData()
    {
        // Each user weapon needs a slot in mWeapon, mWeaponSprite and mWeaponGrade at the same
        // index.
        int weaponCnt = AppGameData.mInfoUser.weapons.Length;
        for (int i = 0; i < weaponCnt; ++i)
        {
            mWeapon[i].SetActive(true);
            string id = AppGameData.mInfoUser.weapons[i].weapon_id;
            mWeaponSprite[i].spriteName = "wp_" + id;
            // Weapon ids are 1-based: id "3" shows sprite "wp_3" and reads grade entry 2. A grade
            // other than GOLD, SILVER or BRONZE leaves the medal active with whatever sprite it
            // already had.
            string weaponGrade = InfoWeaponData.GetGrade(int.Parse(id) - 1);
            mWeaponGrade[i].gameObject.SetActive(true);
            if (weaponGrade == "GOLD")
            {
                mWeaponGrade[i].spriteName = "itemshop_medal01";
            }
            else if (weaponGrade == "SILVER")
            {
                mWeaponGrade[i].spriteName = "itemshop_medal02";
            }
            else if (weaponGrade == "BRONZE")
            {
                mWeaponGrade[i].spriteName = "itemshop_medal03";
            }
        }

        if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON)
        {
            Tutorial myTutorial = Tutorial.Instance;
            // The overlay receives copies of the sprites set above, so this must run after that
            // loop.
            for (int i = 0; i < weaponCnt; ++i)
            {
				myTutorial.mWeapon[i].SetActive(true);
				myTutorial.mWeaponSprite[i].spriteName = this.mWeaponSprite[i].spriteName;
				myTutorial.mWeaponGrade[i].gameObject.SetActive(true);
				myTutorial.mWeaponGrade[i].spriteName = this.mWeaponGrade[i].spriteName;
            }
        }
    }

    /*
     * 정보 로드 함수
     */
    void UpdateFruitData()
    {
        int lvValue = UserData.FruitLevel;
        upGradeSprite.spriteName = "upgrade-" + lvValue;
        lFruitLevel.text = lvValue.ToString();
        lFruitDamage.text = UserData.FruitDamage.ToString("#,###");
        lFruitMeat.text = UserData.FruitUpgrade.ToString("#,###");
        // The level is shown out of the highest level, e.g. "(12/50)".
        lFruitState.text = string.Format("({0}/{1})", lvValue, AppGameData.MAX_FRUIT_LEVEL);

        // During the FRUIT tutorial, the overlay's own widgets are given the same texts, copied
        // after the labels are filled.
        if (Tutorial.CURR_STATE == Tutorial.eSTATE.FRUIT)
		{
			Tutorial myTutorial = Tutorial.Instance;
			myTutorial.upGradeSprite.spriteName = upGradeSprite.spriteName;
			myTutorial.lFruitLevel.text = lFruitLevel.text;
			myTutorial.lFruitDamage.text = lFruitDamage.text;
			myTutorial.lFruitMeat.text = lFruitMeat.text;
			myTutorial.lFruitState.text = lFruitState.text;
		}
	}
	
	void Update()
    {
		// Escape is ignored for every tutorial state strictly between NONE and COMPLETE, which
		// relies on the enum's declaration order.
		if( Tutorial.CURR_STATE > Tutorial.eSTATE.NONE &&
			Tutorial.CURR_STATE < Tutorial.eSTATE.COMPLETE )
        {
            return;
        }
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			XButton() ;
		}
	}

    void StartGame()
    {
        // Axes are checked before meat, so when both are short only the axe popup appears. The
        // meat check prices the whole selection through boosterAllBtn.ComputeCost().
        if ( AxeTimer.Count <= 0 )
        {
            PopupAxeShop();
        }
        else if (boosterAllBtn.ComputeCost() > UserData.meat)
        {
            PopupMeatShop();
        } else
        {
            // The selection is stored in UserData and as a string in PlayerPrefs before the
            // request. The component stays disabled until the GameStart callback, which also runs
            // tutorial step 3.
            Booster data = boosterAllBtn.GetBoosterSetting();
            UserData.SetData("BOOSTER", data);
            PlayerPrefs.SetString("BOOSTER", data.ToStr());

			this.enabled = false;
			
            WebManager.GameStart
            (
                    delegate ()
                {
					this.enabled = true;
					CheckTutorial( 3 );
				}
            );
        }
    }

    void XButton()
    {
        // Leaving the shop keeps the current selection in PlayerPrefs but does not write it to
        // UserData.
        PlayerPrefs.SetString( "BOOSTER", boosterAllBtn.GetBoosterSetting().ToStr() );
        SceneManager.LoadScene("Main");
    }

    void WeaponShop()
    {
        SceneManager.LoadScene("WeaponShop");
    }

    void PopupAxeShop()
    {
		this.enabled = false;
		
		Popup.Show
		(
			Popup.MSG.AXE_NOT_ENOUGH,
			delegate()
			{
				SceneManager.LoadScene("MeatShop");
			},
			delegate()
			{
				this.enabled = true;
			}
		);
    }

    void SendButton()
    {
        SceneManager.LoadScene("HelpFriends");
    }

    void MSGButton()
    {
		this.enabled = false;
		
		WebManager.GetMessageBox
		(
			delegate ()
			{
				SceneManager.LoadScene("MessageBox");
			},
			delegate()
			{
				this.enabled = true;
			}
		);
    }

    void SettingButton()
    {
        SceneManager.LoadScene("Setting");
    }

    void InviteButton()
    {
		this.enabled = false;
		WebManager.GetFriend
		(
			delegate ()
			{
				Application.LoadLevel("Invite");
			},
			delegate()
			{
				this.enabled = true;
			}
		);
    }

    void ShopButton()
    {
        Application.LoadLevel("WeaponShop");
    }

    void PopupMeatShop()
    {
		this.enabled = false;
		
    	Popup.Show
		(
			Popup.MSG.MEAT_NOT_ENOUGH,
			delegate()
			{
				Application.LoadLevel("MeatShop");
			},
			delegate()
			{
				this.enabled = true;
			}
		);
    }

	public void UpgradeFruit()
	{
		// At the maximum level, a localized message is shown instead, and both popup buttons only
		// re-enable the component.
		if( UserData.FruitLevel >= AppGameData.MAX_FRUIT_LEVEL )
		{
			this.enabled = false;
			
			SystemLanguage language = AppGameData.mSystemLanguage;
			Util.Log("ItemShopManager UpgradeFruit syslang = " + AppGameData.mSystemLanguage.ToString());
			if(language == SystemLanguage.Spanish) {
                Popup.Show(
                    "Este nivel es el máximo!",
                    delegate ()
                    {
                        this.enabled = true;
                    },
                    delegate ()
                    {
                        this.enabled = true;
                    }
                );
            } else if(language == SystemLanguage.Korean) {
				Popup.Show
			    (
			    	"최고 레벨!",
			    	delegate()
			    	{
			    		this.enabled = true;
			    	},
			    	delegate()
			    	{
			    		this.enabled = true;
			    	}
			    );
			} else  {
				Popup.Show
			    (
			    	"This level is MAX!",
			    	delegate()
			    	{
			    		this.enabled = true;
			    	},
			    	delegate()
			    	{
			    		this.enabled = true;
			    	}
			    );
			}	
			return;
		}
        
        // Affordability is judged from the meat shown by LevelDisplay.mInst, not from
        // UserData.meat.
        if (LevelDisplay.mInst.Meat < UserData.FruitUpgrade)
        {
            PopupMeatShop();
            return;
        }

        this.enabled = false;
		// OK_CLOSE is cleared while the confirm popup is open. NetUpgradeFruit restores it, and
		// the cancel path closes the popup itself and reruns tutorial step 2.
		Popup.OK_CLOSE = false;
		Popup.Show
		(
			Popup.MSG.UPGRADE,
			NetUpgradeFruit,
			delegate()
			{
				this.enabled = true;
				Popup.Close();

				CheckTutorial( 2 );
			}
		);
	}
	
	void NetUpgradeFruit()
	{
		Popup.OK_CLOSE = true;
		WebManager.POST
		(
			WebManager.eTYPE.upgrade_fruits,
			string.Empty,
			NetUpgradeFruitCall,
			delegate ()
			{
				this.enabled = true;
			}
		);
	}

	void NetUpgradeFruitCall(string _json, Dictionary<string, object> _data)
    {
        // The response must hold "coin" and "fruits" as integer text, or int.Parse throws. The new
        // values are then pushed through the display, the fruit panel and a full booster reload,
        // which also resets mMeat.
        UserData.meat = int.Parse(_data["coin"].ToString());
        UserData.FruitLevel = int.Parse(_data["fruits"].ToString());
        levelDisplay.ResetAll();
        UpdateFruitData();
		LoadBoosterData();

		this.enabled = false;
		Popup.OK_CLOSE = true;
		Popup.Show
		(
			Popup.MSG.UPGRADE_SUCCESS,
			delegate()
			{
				this.enabled = true;
				CheckTutorial( 3 );
			},
			delegate()
			{
				this.enabled = true;
				CheckTutorial( 3 );
			}
		);
    }
	
    public void CheckMeat(BoosterButton _button)
    {
    	// The all button is recomputed from the individual toggles first, so the cost below
    	// includes the change just made.
    	boosterAllBtn.ChangeOtherBooster();
        Booster data = boosterAllBtn.GetBoosterSetting();
        int cost = data.GetCost();
        int changed = UserData.meat - cost;
        // For example, meat 1000 and a selection cost of 1200 give -200. The clicked button is
        // then unchecked, the all button is recomputed again and the meat popup opens, while mMeat
        // stays as it was.
        if (changed < 0)
        {
			_button.Check = false;
			boosterAllBtn.ChangeOtherBooster();
			
			this.enabled = false;
			Popup.Show
			(
				Popup.MSG.MEAT_NOT_ENOUGH,
				delegate()
				{
					Application.LoadLevel("MeatShop");
				},
				delegate()
				{
					this.enabled = true;
				}
			);
			return;
        }
		
        // The step is a thirtieth of the change, and at least one in its direction. With mMeat
        // 1000, meat 1000 and cost 300: changed is 700, i is -300 and the step is -10, which takes
        // about 30 frames. For i = -20 the step would be 0 and is forced to -1. For i = 0 it is
        // also -1, and the first clamp ends the animation at once.
        int i = changed - mMeat;
		int off = i / 30;
		if( i <= 0 )
		{
			if( off >= 0 ) off = -1;
		} else
		{
			if( off <= 0 ) off = 1;
		}
		
        StartCoroutine(UpdateMeat(mMeat, changed, off));
		// mMeat jumps to the target at once, so a later toggle measures from the final value
		// rather than the animated one.
		mMeat = changed;
        UserData.SetData("BOOSTER", data);
    }
	
	/// <summary>
	/// Moves the display one step per frame and clamps at the target, so the last step never
	/// overshoots. Each further step starts a fresh coroutine.
	/// </summary>
	IEnumerator UpdateMeat( int _curr, int _target, int _off )
	{
		yield return new WaitForEndOfFrame();
		
		_curr += _off;
		if( _off <= 0 )
		{
			if( _curr <= _target ) _curr = _target;
		} else
		{
			if( _curr >= _target ) _curr = _target;
		}
		levelDisplay.Meat = _curr;

        if (_curr == _target) yield break;
        StartCoroutine(UpdateMeat(_curr, _target, _off));
	}
	
    /// <summary>
    /// In the FRUIT tutorial, step 2 leads into UpgradeFruit and step 3 into StartGame, each hiding
    /// the real button until the overlay is tapped. In the WEAPON state the step number is not
    /// checked: the overlay always shows step 2 and then opens the weapon shop.
    /// </summary>
    void CheckTutorial( int _step )
    {
		// 튜토리얼이 FRUIT 단계일 경우
		if (Tutorial.CURR_STATE == Tutorial.eSTATE.FRUIT)
		{
			// 2단계 => 업그레이드 튜토리얼
			if (_step == 2)
			{
				mUpgradeBtn.SetActive(false);
				Tutorial.Instance.Show(Tutorial.eSTATE.FRUIT, 2, delegate ()
				{
					Tutorial.Instance.Hide();
					mUpgradeBtn.SetActive(true);
					UpgradeFruit();
				});
			}
            // 3단계 => 시작버튼 튜토리얼
            else if (_step == 3)
			{
				mStartBtn.SetActive(false);
				Tutorial.Instance.Show(Tutorial.eSTATE.FRUIT, 3, delegate ()
				{
					mStartBtn.SetActive(true);
					StartGame();
				});
			}
		}
		// 튜토리얼이 WEAPON 단계일 경우
		else if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON)
		{
			mWeaponShopBtn.SetActive(false);
			Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON, 2, delegate ()
			{
				WeaponShop();
			});
		}
    }
}
