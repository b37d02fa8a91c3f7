/*
 * Runs a 7×7 match-three board of stones. The board is built either randomly, with each new stone
 * unlike its already placed neighbours, or from a fixed tutorial layout, and then animated onto
 * the screen. Each player swap or tap on a special stone starts a chain of checks: runs of five
 * make a star, crossing runs make a cross, runs of four make a bomb, and runs of three are
 * removed. Removal, special-item effects and drop-and-refill follow, and the checks repeat until
 * nothing matches. The public completion methods (EndApear, MoveComplete, RestoreComplete,
 * RemoveComplete, DropComplete, ShakeComplete) each record one finished stone; when the last one
 * reports, they advance to the next phase. When a chain ends with no match, a hint is picked and
 * the step stored in RemoveCheckComeplete runs, normally WaitInput, which scores the turn. The
 * State setter switches Update on only while input or a shuffle is expected, and GameOver posts
 * the results and loads the result scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Singleton-style board controller; _instance is assigned in Start, so GetInstance returns null
/// until this component has started.
/// </summary>
public class StoneManager : MonoBehaviour {

	/// <summary>
	/// Signature of the step that RemoveCheckComeplete runs once a check cycle ends with nothing
	/// left to remove.
	/// </summary>
	private delegate void NextStep();
    /// <summary>
    /// Code compares these values with &lt; and &gt;, so their declaration order matters: every
    /// state after WAIT_FOR_DRAG makes Update return at once.
    /// </summary>
    public enum eTUTORIAL_STATE { NONE, START, WAIT_FOR_DRAG, DRAGING, DRAG_COMPLETE, WEAPON_READY, WEAPON_COMPLETE }

    /// <summary>
    /// Every 12 stones removed in one turn earn one multiply stone on refill; for example 25
    /// removed stones with none converted yet gives 25 / 12 = 2.
    /// </summary>
    private const int multiply_Stone_make_num = 12;
    /// <summary>
    /// Base points per removed stone, before the combo, chain and multiplier terms in ComputeScore.
    /// </summary>
    private const int DEFAULT_SCORE = 50;

	private static StoneManager _instance = null;

	public bool IsStart { get; set; }
	public bool IsTimeOver { get; set; }

	/// <summary>
	/// Seconds of idle input before the hint lights up; BoosterEasyCombo lowers it to 1.4.
	/// </summary>
	private float hint_time = 2;
	/// <summary>
	/// Seconds allowed between matches before Update resets the combo; ComboCheck reloads it from
	/// comboLimits.
	/// </summary>
	private float combo_limit = 1;
	private float fever_time = 7;
	/// <summary>
	/// Index 0 applies to combos 1–5 and 12 and up, index 1 to combos 6–10, and index 2 to combo
	/// 11; the easy-combo booster scales them to 1.3, 2.6 and 9.1.
	/// </summary>
	private float[] comboLimits = new float[] { 1, 2, 7 };

	public InputController controller;
	public PausePopup pausePop;
    [SerializeField]
    public WithFriend mWithFriend;

	/// <summary>
	/// Setting State also switches Update: it is enabled only in WAIT_INPUT and SHAKE_STONES, so
	/// every other phase freezes input handling and the combo and hint timers.
	/// </summary>
	public GAME_STATE State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			switch (value)
			{
				case GAME_STATE.WAIT_INPUT:
				case GAME_STATE.SHAKE_STONES:
					// Runs only on the first waiting state after Init set START, so each lesson
					// step is shown once.
					if( mTutoState == eTUTORIAL_STATE.START )
                    {
                        if( Tutorial.CURR_STATE == Tutorial.eSTATE.CONTROL)
                        {
                            // The control lesson shows its step 1 and waits for the hinted drag
                            // straight away.
                            mTutoState = eTUTORIAL_STATE.WAIT_FOR_DRAG;
                            Tutorial.Instance.Show(Tutorial.eSTATE.CONTROL, 1 );
                        }
                        else if( Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON )
                        {
                            // WEAPON_READY lies past WAIT_FOR_DRAG, so Update is blocked until the
                            // lesson callback hides the panel and allows the drag.
                            mTutoState = eTUTORIAL_STATE.WEAPON_READY;
                            Tutorial.Instance.Show(Tutorial.eSTATE.WEAPON, 8, ()=> { 
                                Tutorial.Instance.Hide();
                                mTutoState = eTUTORIAL_STATE.WAIT_FOR_DRAG;
                                
                            });
                        }
                    }
					enabled = true;
					break;
				default:
					enabled = false;
					break;
			}
		}
	}
    private GAME_STATE _state;

    /// <summary>
    /// Board cells indexed [x][y] (column, then row), with y = 0 at the bottom and new stones
    /// spawned from y = 7 upwards; cells become null between a removal and the drop that refills
    /// them.
    /// </summary>
    private Stone[][] stones;
    /// <summary>
    /// The two stones of the current player swap, or null. Star, bomb and cross creation prefer one
    /// of these stones as the one kept, and an unmatched swap is undone through them.
    /// </summary>
    private Stone[] swapstones;
    /// <summary>
    /// Element 0 is the movable stone; element 1 is the neighbour to swap with, or null when
    /// element 0 is a special stone.
    /// </summary>
    private Stone[] hintstones;

    /// <summary>
    /// Part of removeStoneCount already turned into multiply stones this turn; WaitInput resets it
    /// with removeStoneCount.
    /// </summary>
    private int checkMultiplyStone = 0;

    /// <summary>
    /// Idle time since the last WaitInput, compared against hint_time.
    /// </summary>
    private float timeCheck = 0;
    /// <summary>
    /// Time since the last match, compared against combo_limit; many steps reset it to zero to keep
    /// the combo alive.
    /// </summary>
    public float comboTimeCheck = 0;

    /// <summary>
    /// Number of CheckStar passes since the last WaitInput; 1 means the pass right after the
    /// player's move.
    /// </summary>
    private int chainCount = 0;

    /// <summary>
    /// True means the cell is not yet claimed by an item effect in the current UseSpecialItems
    /// round, so no stone is animated twice.
    /// </summary>
    private bool[,] checkList;

    /// <summary>
    /// Stones queued for removal in the current pass; AddRemoveList keeps it free of duplicates.
    /// </summary>
    private List<Stone> removeList;

    /// <summary>
    /// Stones whose item-effect animation is still running; when it empties, the next item round or
    /// the drop begins.
    /// </summary>
    private List<Stone> actionList;

    /// <summary>
    /// Falling stones keyed by their hash code; DropComplete removes entries, and an empty
    /// dictionary ends the drop phase.
    /// </summary>
    private Dictionary<int, DropStone> dropList;

    /// <summary>
    /// The two swapped stones keyed by their hash code as a string, tracking which moves have
    /// finished.
    /// </summary>
    private Dictionary<string, MoveStone> moveList;

    /// <summary>
    /// Stones whose appear or shake animation has not finished yet.
    /// </summary>
    private List<Stone> shakeList;

    /// <summary>
    /// Special stones waiting to fire in the next UseSpecialItems round.
    /// </summary>
    private List<Stone> spRmList;

    private GUIManager guiManager;

    /// <summary>
    /// Stones removed or turned special during the current turn; WaitInput uses it for coins and
    /// the multiply-stone rule uses it on refill.
    /// </summary>
    private int removeStoneCount = 0;

    private bool isPause = false;
    private bool isFeverMode = false;

    /// <summary>
    /// Step run when a check cycle ends: StartGame sets it to WaitInput, TimeOver to LastPang
    /// during a cascade, and LastPang to LastAttack.
    /// </summary>
    private NextStep RemoveCheckComeplete;

    private Booster mBooster;
    private bool mIsBoosterAll = false;
    public eTUTORIAL_STATE mTutoState = eTUTORIAL_STATE.NONE;
    private bool mIsPlayBonusTime = false;

    /// <summary>
    /// Start registers the singleton, gives the round 60 seconds and reads the booster settings.
    /// With the friend booster and friend data present, control passes to mWithFriend; otherwise
    /// Init builds the board at once.
    /// </summary>
    void Start()
	{
        UserData.combo_num = 0;
		IsTimeOver = false;
		_instance = this;
        // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on during play.
        Screen.sleepTimeout = -1;
        Stone.ResetRemoveCnt();
        guiManager = GUIManager.GetInstance();
		guiManager.TimeLimit = 60f;
		// Booster settings are read as shared user data and are expected to be present here.
		mBooster = UserData.GetData("BOOSTER") as Booster;
		mIsBoosterAll = mBooster.GetOption (Booster.eTYPE.ALL);
        if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.WITH_A_FRIEND))
        {
            var data = AppGameData.mInfoWeaponFriend;
            if (data != null)
            {
                Pause(false);
                mWithFriend.Init();
            }
            else
            {
                Init();
            }
        }
        else
        {
            Init();
        }
        SoundManager.GetInstance().GameBGMStart();
    }

    /// <summary>
    /// Adds 5 seconds for the time booster (60 becomes 65), builds the tutorial or random board,
    /// starts the appear animation, applies sound settings, and after 0.1 s enters START_COUNT.
    /// </summary>
    public void Init()
    {
        if ( mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.TIME_BOOST))
        {
            guiManager.TimeLimit += 5f;
        }

        // Tutorial boards are used for the CONTROL and WEAPON lessons, not for FRUIT's round.
        if ( Tutorial.CURR_STATE >= Tutorial.eSTATE.CONTROL && Tutorial.CURR_STATE <= Tutorial.eSTATE.WEAPON && Tutorial.CURR_STATE != Tutorial.eSTATE.FRUIT)
        {
            mTutoState = eTUTORIAL_STATE.START;
        }

        if (mTutoState == eTUTORIAL_STATE.START)
        {
            InitTutorialStone();
        }
        else
        {
            InitStone();
        }
        ApearStone();
        LoadSoundOption();

        StartCounter(0.1f);
        mIsPlayBonusTime = false;
    }

    #region 게임오버

    /// <summary>
    /// Entering GAME_OVER disables Update; the results are posted after a 0.5 s delay.
    /// </summary>
    public void GameOver()
	{
		State = GAME_STATE.GAME_OVER;

        guiManager.HideLastAttackEffect();
        StartCoroutine (WaitForSendResult ());
	}
	
	/// <summary>
	/// Guest players return to the Load scene without anything being posted.
	/// </summary>
	IEnumerator WaitForSendResult()
	{
		yield return new WaitForSeconds (0.5f);

        if (AppGameData.GUEST_LOGIN)
        {
            SceneManager.LoadScene("Load");
            yield break;
        }

        WebManager.ClearParam(); // 웹mnager 파라메터 싹다비움..
        WebManager.AddParam("coin", guiManager.Coin);

        MonsterManager monster = MonsterManager.GetInstance();
        int mon_cnt = monster.mScoreList.Count;
        // Joins the monster scores with commas and appends the GUI score; scores 120 and 300 with
        // Score 900 give "120,300,900", and with no monster scores the text is ",900".
        string str_score = string.Empty;
        for (int i = 0; i < mon_cnt; ++i)
        {
            if (string.IsNullOrEmpty(str_score))
            {
                str_score += string.Empty + monster.mScoreList[i];
            }
            else
            {
                str_score += "," + monster.mScoreList[i];
            }
        }
        str_score += "," + guiManager.Score;

        WebManager.AddParam("scores", str_score);

        // Each booster flag is sent as 0 or 1 for its own option only; ALL is reported on its own.
        Booster boosterSetting = (Booster)UserData.GetData("BOOSTER");
        WebManager.AddParam("use_final_attack", boosterSetting.GetOption(Booster.eTYPE.FINAL_ATTACK) ? 1 : 0);
        WebManager.AddParam("use_time_boost", boosterSetting.GetOption(Booster.eTYPE.TIME_BOOST) ? 1 : 0);
        WebManager.AddParam("use_double_bombs", boosterSetting.GetOption(Booster.eTYPE.DOUBLE_BOMBS) ? 1 : 0);
        WebManager.AddParam("use_start_fever", boosterSetting.GetOption(Booster.eTYPE.START_FEVER) ? 1 : 0);
        WebManager.AddParam("use_multiple_boost", boosterSetting.GetOption(Booster.eTYPE.MULTIPLE_BOOST) ? 1 : 0);
        WebManager.AddParam("use_easy_combo", boosterSetting.GetOption(Booster.eTYPE.EASY_COMBO) ? 1 : 0);
        WebManager.AddParam("use_with_a_friend", boosterSetting.GetOption(Booster.eTYPE.WITH_A_FRIEND) ? 1 : 0);
        WebManager.AddParam("use_all", boosterSetting.GetOption(Booster.eTYPE.ALL) ? 1 : 0);
        WebManager.AddParam("level", UserData.level);
        WebManager.AddParam("fruits", UserData.FruitLevel);
        WebManager.AddParam("weapons", UserData.GetEquipWeaponStr());

        WebManager.AddParam("selected_friend_id", mWithFriend.USER_ID);
        WebManager.AddParam("request_best_one_id", mWithFriend.REQUEST_USER_ID);

        enabled = false; // 업데이트로 또생성되는것을 방지

        WebManager.POST ( WebManager.eTYPE.record, WebManager.PARAM_TO_STR, ResponGameRecord, GameOver);
    }

	/// <summary>
	/// Parses the server reply as InfoGameResult, copies currency, experience and level into user
	/// data, records the monster death count, and then loads the result scene.
	/// </summary>
	void ResponGameRecord(string _json, Dictionary<string, object> _data)
	{
		AppGameData.mInfoGameResult = JsonMapper.ToObject<InfoGameResult> ( _json );
		InfoGameResult data = AppGameData.mInfoGameResult;

		UserData.gem = data.money;
		UserData.meat = data.coin;
		UserData.axe = data.life;
		UserData.exp = data.exp;
		AppGameData.mInfoUser.require_exp = data.require_exp;
		UserData.level = data.level;
        UserData.death_mon = MonsterManager.GetInstance().GetDeathCount();
		AppGameData.mInfoUser.today_mission = data.today_mission;

		SoundManager.GetInstance ().BGMStart ();
		SceneManager.LoadScene ("GameResult");
	}

	#endregion

	/// <summary>
	/// While waiting for input the final sequence starts at once; during a cascade it replaces the
	/// end-of-cycle step, so the running cascade finishes first.
	/// </summary>
	public void TimeOver()
	{
		IsTimeOver = true;
		HideHint();
		controller.SetEnabled(false);
		if (State == GAME_STATE.WAIT_INPUT)
		{
			LastPang();
		}
		else
		{
			RemoveCheckComeplete = LastPang;
		}
	}

	// 사운드설정 불러오기
	void LoadSoundOption()
	{
		string bgmKey = "BGMSound";
		string etcKey = "EtcSound";

		bool mute_BGM;
		bool mute_Etc;

		if (PlayerPrefs.HasKey(bgmKey))
		{
			mute_BGM = PlayerPrefs.GetInt(bgmKey) == 1;
		}
		else
		{
			mute_BGM = true;
		}

		if (PlayerPrefs.HasKey(etcKey))
		{
			mute_Etc = PlayerPrefs.GetInt(etcKey) == 1;
		}
		else
		{
			mute_Etc = true;
		}

		SoundManager.GetInstance().BGMSetMute(!(mute_BGM));
		SoundManager.GetInstance().EtcSetMute(!(mute_Etc));
	}

	/// <summary>
	/// Enables input, sets the weapon damage and sprite, installs WaitInput as the end-of-cycle
	/// step and applies the start boosters. It then runs one CheckStar pass so the board goes
	/// through the full cycle, reaching CheckMoveable and a hint, before the first move.
	/// </summary>
	public void StartGame()
	{
		IsStart = true;
		controller.SetEnabled(true);

		Weapon.damage = UserData.FruitDamage;
		Weapon.SetSpriteName(string.Format("upgrade-{0}", UserData.FruitLevel.ToString()));
		guiManager.Restart();

		RemoveCheckComeplete = WaitInput;

		if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.START_FEVER))
		{
			BoosterStartFever();
		}

		if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.EASY_COMBO))
		{
			BoosterEasyCombo();
		}

		CheckStar();

        

    }

	/// <summary>
	/// Frozen during tutorial phases past WAIT_FOR_DRAG and while paused; otherwise it advances the
	/// combo and hint timers and then handles the touched stones.
	/// </summary>
	void Update()
	{
        if (mTutoState > eTUTORIAL_STATE.WAIT_FOR_DRAG) return;

        if ( isPause == true) return;
        // The combo clock only runs while input is enabled, so animation time does not break a
        // combo.
        if( controller.enabled)
            comboTimeCheck += Time.deltaTime;
		// With combo_limit at 1, more than 1 s without a match resets Combo to 0.
		if (comboTimeCheck > combo_limit)
		{
			guiManager.Combo = 0;
			comboTimeCheck = 0;
		}

		// In the tutorial the hint shows at once; in normal play it appears after hint_time
		// seconds idle, since WaitInput resets timeCheck.
		if ( mTutoState == eTUTORIAL_STATE.WAIT_FOR_DRAG)
		{
			if ( hintstones != null )
				ShowHint();
		}
		else
		{
			timeCheck += Time.deltaTime;
			if (timeCheck >= hint_time && hintstones != null)
				ShowHint();
		}

		if (guiManager.TimeLimit <= 0) return;

		// Expected to hold the touched stone first and a second stone that may be null.
		Stone[] tempSwap = controller.GetSwapList();

		//IF CLICKED STONE
		if (tempSwap == null) return;
		if (tempSwap[0] == null) return;

		// In the tutorial only the hinted pair, in either order, is accepted; any other touch is
		// ignored.
		if ( mTutoState == eTUTORIAL_STATE.WAIT_FOR_DRAG)
		{
            if (hintstones == null) return;
			if (hintstones[0] == tempSwap[0] || hintstones[0] == tempSwap[1])
            {
                if (hintstones[1] == tempSwap[0] || hintstones[1] == tempSwap[1] )
                {
                    if( Tutorial.CURR_STATE == Tutorial.eSTATE.CONTROL)
                    {
                        mTutoState = eTUTORIAL_STATE.DRAGING; 
                        Tutorial.Instance.HideHand();
                    }
                    else if(Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON)
                    {
                        mTutoState = eTUTORIAL_STATE.DRAGING;
                    }
                    SwapStone(tempSwap[0], tempSwap[1]);
                 
                }
            }
            return;            
		}
        
		// Touching a special stone fires it where it stands instead of swapping it.
		if (tempSwap[0].IsSpecial())
		{
			UseItem(tempSwap[0]);
		}
		else if (tempSwap[1] != null)
		{
			SwapStone(tempSwap[0], tempSwap[1]);
		}
	}

	/// <summary>
	/// Counts as a combo step, disables input and fires the stone; input comes back when the
	/// cascade ends in WaitInput.
	/// </summary>
	private void UseItem(Stone stone)
	{
		controller.SetEnabled(false);

		ComboCheck();

		spRmList = new List<Stone>();
		spRmList.Add(stone);
		UseSpecialItems();
	}

	/// <summary>
	/// Resets the combo clock, bumps Combo and picks its time limit; for example, combo 6 uses
	/// comboLimits[1] (2 s), 11 uses 7 s, and 12 or more falls back to comboLimits[0].
	/// </summary>
	private void ComboCheck()
	{
		comboTimeCheck = 0;

		guiManager.Combo++;
		switch (guiManager.Combo)
		{
			default:
				combo_limit = comboLimits[0];
				break;
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				combo_limit = comboLimits[1];
				break;
			case 11:
				combo_limit = comboLimits[2];

				break;
		}

		// FeverCheck reads swapstones, so it must run before the swap is cleared below.
		FeverCheck();

		swapstones = null;
	}

	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, so the old children are first moved
	/// under a throwaway object, which empties this transform at once; the board array is then
	/// rebuilt with every cell null.
	/// </summary>
	private void EmptySet()
	{
		Transform trashBox = new GameObject("[TRASH]").transform;
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			transform.GetChild(i).parent = trashBox;
		}
		Destroy(trashBox.gameObject);

		stones = new Stone[7][];
		for (int i = 0; i < 7; i++)
		{
			stones[i] = new Stone[7];
		}
	}

	/// <summary>
	/// Appear callback for each stone; the game starts when the last of the 49 stones has landed.
	/// </summary>
	private void EndApear(Stone stone)
	{
		shakeList.Remove(stone);
		if (shakeList.Count == 0)
		{
			StartGame();
		}
	}
    
    private void StartCounter(float waitSec)
    {
        StartCoroutine(_startCounter(waitSec));
    }

    /// <summary>
    /// Waits the given delay, then enters START_COUNT and starts the GUI countdown.
    /// </summary>
    IEnumerator _startCounter(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        State = GAME_STATE.START_COUNT;
        guiManager.StartCount();
    }

    /// <summary>
    /// Stones are created seven rows above their cells and stored at their final cell for the
    /// appear animation. Each stone's symbol is then replaced so it differs from every neighbour
    /// already placed (left and below), which leaves the board free of runs of three. The bomb and
    /// multiply boosters are applied afterwards.
    /// </summary>
    private void InitStone()
	{
		State = GAME_STATE.INIT_STONE;

		EmptySet();
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 7; y++)
			{
				Position pos = new Position(x, y);
				Position sub_pos = new Position(x, y + 7);
				Stone stone = MakeStone(sub_pos);
				SetPositionStone(stone, pos);
				SetNoMathStone(pos, stone);
			}
		}

		//IF BOOSTER SETTING DOBULEBOMBS
		if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.DOUBLE_BOMBS))
		{
			BoosterBomb();
		}

		//IF BOOSTER DEVIDE FRUIT
		if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.MULTIPLE_BOOST))
		{
			BoosterMultiply();
		}
	}

    /// <summary>
    /// 튜토리얼구간인경우 탄탄히되어있는 블럭 
    /// </summary>
    private void InitTutorialStone()
    {
		// Read column by column with index = x * 7 + y, so each line of this table is one column
		// from bottom (y = 0) to top.
		Stone.SYMBOL[] symbols = {
			Stone.SYMBOL.e, Stone.SYMBOL.b, Stone.SYMBOL.a, Stone.SYMBOL.e, Stone.SYMBOL.a, Stone.SYMBOL.a, Stone.SYMBOL.e,
			Stone.SYMBOL.c, Stone.SYMBOL.d, Stone.SYMBOL.c, Stone.SYMBOL.c, Stone.SYMBOL.f, Stone.SYMBOL.f, Stone.SYMBOL.d,
			Stone.SYMBOL.a, Stone.SYMBOL.b, Stone.SYMBOL.f, Stone.SYMBOL.b, Stone.SYMBOL.d, Stone.SYMBOL.d, Stone.SYMBOL.a,
			Stone.SYMBOL.d, Stone.SYMBOL.e, Stone.SYMBOL.d, Stone.SYMBOL.b, Stone.SYMBOL.d, Stone.SYMBOL.e, Stone.SYMBOL.f,
			Stone.SYMBOL.b, Stone.SYMBOL.a, Stone.SYMBOL.b, Stone.SYMBOL.a, Stone.SYMBOL.e, Stone.SYMBOL.e, Stone.SYMBOL.b,
			Stone.SYMBOL.c, Stone.SYMBOL.e, Stone.SYMBOL.a, Stone.SYMBOL.e, Stone.SYMBOL.c, Stone.SYMBOL.a, Stone.SYMBOL.d,
			Stone.SYMBOL.c, Stone.SYMBOL.b, Stone.SYMBOL.f, Stone.SYMBOL.e, Stone.SYMBOL.e, Stone.SYMBOL.c, Stone.SYMBOL.d
		};

		int index = 0;

        State = GAME_STATE.INIT_STONE;

        EmptySet();
        for (int x = 0; x < 7; x++)
        {
            for (int y = 0; y < 7; y++)
            {
				Position pos = new Position(x, y);
				Position sub_pos = new Position(x, y + 7);
                Stone stone = MakeStone(sub_pos, symbols[index++]);
                SetPositionStone(stone, pos);
            }
        }
    }

	// 프루트 만들고
	IEnumerator _apearStone()
	{
		yield return new WaitForSeconds(0.5f);

		int[] rightIndex = new int[] { 0, 1, 2, 3, 4, 5, 6 };
		int[] leftIndex = new int[] { 6, 5, 4, 3, 2, 1, 0 };

		for (int i = 0; i < 7; i++)
		{
			StartCoroutine(_apearStone(i));
		}

		for (int col = 0; col < 7; col++)
		{
			int[] indexList = col % 2 == 0 ? rightIndex : leftIndex;

			int count = 0;
			foreach (int i in indexList)
			{
				count++;
				yield return new WaitForSeconds(0.02f);
			}
		}
	}

    // 만들어진 프루트 쉐이크시키고 필드생성
	IEnumerator _apearStone(int x)
	{
		yield return new WaitForSeconds(0.04f * x);

		Stone[] col = stones[x];
		for (int y = 0; y < 7; y++)
		{
			col[y].Apear(new Position(x, y), EndApear);
		    
            if (y % 2 == 0)
				yield return new WaitForSeconds(0.2f - (x / 30f));
			else
				yield return new WaitForSeconds(x / 30f);
		}
	}

    /// <summary>
    /// Puts all 49 stones in shakeList so EndApear can tell when the last one has appeared.
    /// </summary>
    private void ApearStone()
	{
		shakeList = new List<Stone>();
		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				shakeList.Add(stone);
			}
		}
		StartCoroutine(_apearStone());
	}

	#region 부스터설정
    /// <summary>
    /// 부스터 설정에서 start파이버게이지를 기본게이지로 변경한다
    /// </summary>
	private void BoosterStartFever()
	{
		guiManager.feverEffect.FeverGage = 10;
	}

    /// <summary>
    /// 시작시 폭탄설정을 2개로 변경한다
    /// </summary>
	private void BoosterBomb()
	{
		List<int> xList = new List<int>();
		List<int> yList = new List<int>();

		for (int i = 0; i < 7; i++)
		{
			xList.Add(i);
		}

		for (int i = 0; i < 7; i++)
		{
			yList.Add(i);
		}

		int count = 2;
		for (int i = 0; i < count; i++)
		{
			int x = xList[Random.Range(0, xList.Count)];
			xList.Remove(x);
			int y = yList[Random.Range(0, yList.Count)];
			yList.Remove(y);
			stones[x][y].MakeBomb();
		}

		comboTimeCheck = 0;
	}

    /// <summary>
    /// 배수각물을 2배로 만들어준다
    /// </summary>
	private void BoosterMultiply()
	{
		int x = Random.Range(0, 7);
		int y = Random.Range(0, 7);
		
		guiManager.Multiply = 2;
		stones[x][y].MakeMultiPly(3);
	}

    /// <summary>
    /// 보스 남은 체력만큼 파워업시켜준다
    /// </summary>
	private void BoosterFinalAttack()
	{
        StartCoroutine(guiManager.StartFinalAttack());
        WaitLastAttack();
    }
	#endregion
    
#region 스톤체크


    // 각 과일별 개수 체크
	private void CheckStoneCount()
	{
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 7; y++)
			{
				Stone stone = stones[x][y];
				stone.up = GetUpCount(stone);
				stone.down = GetDownCount(stone);
				stone.left = GetLeftCount(stone);
				stone.right = GetRightCount(stone);
			}
		}
	}

    // 이지 콤보돌입상태..
	private void BoosterEasyCombo()
	{
		hint_time *= 0.7f;

		for (int i = 0; i < comboLimits.Length; i++)
		{
			comboLimits[i] *= 1.3f;
		}
	}
    #endregion

	#region 스톤생성
	/// <summary>
	/// Only writes the board array; the stone's own position is not changed here.
	/// </summary>
	private void SetPositionStone(Stone stone, Position position)
	{
		int x = position.X;
		int y = position.Y;
		stones[x][y] = stone;
	}

	/// <summary>
	/// Creates a stone from the prefab, parents it to this board, names it after its spawn cell and
	/// gives it a symbol through InitSymbol.
	/// </summary>
	private Stone MakeStone(Position position)
	{
		GameObject stonePrefab = Instantiate(Resources.Load(string.Format("Prefabs/Game/Stone")) as GameObject);
		stonePrefab.transform.parent = this.transform;
		stonePrefab.transform.localScale = Vector3.one;
		stonePrefab.name = string.Format("Stone({0}, {1})", position.X, position.Y);

		Stone stone = stonePrefab.GetComponent<Stone>();
		stone.SetPosition(position);
		stone.InitSymbol();
		return stone;
	}

	/// <summary>
	/// Same as the overload above, but with a given symbol instead of InitSymbol.
	/// </summary>
	private Stone MakeStone(Position _position, Stone.SYMBOL _symbol )
	{
		GameObject stonePrefab = Instantiate(Resources.Load(string.Format("Prefabs/Game/Stone")) as GameObject);
		stonePrefab.transform.parent = transform;
		stonePrefab.transform.localScale = Vector3.one;
		stonePrefab.name = string.Format("Stone({0}, {1})", _position.X, _position.Y);

		Stone stone = stonePrefab.GetComponent<Stone>();
		stone.SetPosition(_position);
		stone.SetSymbol(_symbol);
		return stone;
	}
	#endregion

	#region 매치확인
    /// <summary>
    /// Starts one check pass: chainCount grows and a fresh removeList is made. The order star, then
    /// cross, then bomb, then three-match lets larger patterns claim their stones first; claimed
    /// stones carry removeMark, which CheckMatch treats as a run break.
    /// </summary>
    private void CheckStar()
	{
		State = GAME_STATE.CHECK_STAR;

		chainCount++;
		removeList = new List<Stone>();
		for (int i = 0; i < 7; i++)
		{
			CheckStar(stones[i]);
		}
		for (int i = 0; i < 7; i++)
		{
			CheckStar(GetStoneRow(i));
		}

		CheckCross();
	}

	/// <summary>
	/// Null cells are skipped without ending a run, and a run of 5 or more becomes a star; for
	/// example a a a a a b c yields one run of five a stones.
	/// </summary>
	private void CheckStar(Stone[] list)
	{
		if (list == null)
			return;

		Stone.SYMBOL symbol = list[0].GetSymbol();
		List<Stone> temp = null;
		foreach (Stone stone in list)
		{
			if (temp == null)
			{
				temp = new List<Stone>();
				temp.Add(stone);
				if (stone != null)
				{
					symbol = stone.GetSymbol();
				}
			}
			else
			{
				if (stone == null)
					continue;

				Stone.SYMBOL currentSymbol = stone.GetSymbol();
				if (currentSymbol != symbol)
				{
					if (temp.Count >= 5)
					{
						MakeStarStone(temp);
					}
					symbol = currentSymbol;
					temp = new List<Stone>();
					temp.Add(stone);
				}
				else
				{
					temp.Add(stone);
				}
			}
		}

		if (temp != null)
		{
			if (temp.Count >= 5)
			{
				MakeStarStone(temp);
			}
		}
	}

	/// <summary>
	/// Keeps a swapped stone if the run contains one, otherwise the first stone, turns it into a
	/// star, and queues and marks every other stone of the run.
	/// </summary>
	private void MakeStarStone(List<Stone> list)
	{
		Stone removeStone = null;

		if (swapstones != null)
		{
			foreach (Stone stone in list)
			{
				if (stone == swapstones[0] || stone == swapstones[1])
				{
					removeStone = stone;
					break;
				}
			}
		}
		if (removeStone == null)
		{
			removeStone = list[0];
		}
		
		removeStoneCount++;
		removeStone.MakeStar();

		foreach (Stone stone in list)
		{
			if (stone == removeStone)
				continue;

			AddRemoveList(stone);
			stone.removeMark = true;
		}
		comboTimeCheck = 0;
	}

	/// <summary>
	/// Scans only columns for runs of three or more and tests each run for a stone that also sits
	/// in a horizontal run of three.
	/// </summary>
	private void CheckCross()
	{
		State = GAME_STATE.CHECK_CROSS;

		foreach (Stone[] col in stones)
		{
			List<List<Stone>> temp = CheckMatch(col);
			if (temp.Count > 0)
			{
				foreach (List<Stone> list in temp)
				{
					CheckCross(list);
				}
			}
		}

		CheckBomb();
	}

	/// <summary>
	/// Returns false when a cross is made and true when none is (including a null list); a run
	/// whose first stone is special is skipped.
	/// </summary>
	private bool CheckCross(List<Stone> StoneList)
	{
		Stone removeStone = null;
		if (StoneList == null)
			return true;

		Stone.SYMBOL symbol = StoneList[0].GetSymbol();
		if (StoneList[0].IsSpecial())
			return false;

		foreach (Stone stone in StoneList)
		{
			Position pos = stone.GetPosition();
			// && binds tighter than ||, so this tests three horizontal triples, each with its own
			// range guard. For a stone at X = 3 they are X 1–2, X 2 and 4, and X 4–5.
			if (pos.X > 1 && stones[pos.X - 2][pos.Y].GetSymbol() == symbol &&
				stones[pos.X - 1][pos.Y].GetSymbol() == symbol ||
				pos.X > 0 && pos.X < 6 && stones[pos.X - 1][pos.Y].GetSymbol() == symbol &&
				stones[pos.X + 1][pos.Y].GetSymbol() == symbol ||
				pos.X < 5 && stones[pos.X + 1][pos.Y].GetSymbol() == symbol &&
				stones[pos.X + 2][pos.Y].GetSymbol() == symbol)
			{
				removeStone = stone;
				break;
			}
		}
		if (removeStone == null)
			return true;

		removeStoneCount++;
		removeStone.MakeCross();

		foreach (Stone stone in StoneList)
		{
			if (removeStone != stone)
			{
				AddRemoveList(stone);
				stone.removeMark = true;
			}
		}

		// Walks left and then right from the cross stone along its row, queuing stones while the
		// symbol matches.
		Position p_position = removeStone.GetPosition();
		p_position.X--;
		while (p_position.X >= 0)
		{
			Stone stone = stones[p_position.X][p_position.Y];
			if (stone.GetSymbol() != symbol)
				break;

			AddRemoveList(stone);
			stone.removeMark = true;
			p_position.X--;
		}

		p_position.X = removeStone.GetPosition().X + 1;
		while (p_position.X < 7)
		{
			Stone stone = stones[p_position.X][p_position.Y];
			if (stone.GetSymbol() != symbol)
				break;

			AddRemoveList(stone);
			stone.removeMark = true;
			p_position.X++;
		}

		// Keeps the new cross stone itself out of this pass's removal, even if an earlier check
		// had queued it.
		removeList.Remove(removeStone);

		comboTimeCheck = 0;

		return false;
	}

	/// <summary>
	/// Looks for runs of four or more in columns and then rows; stones already marked by the star
	/// or cross checks break runs, so they are not counted again.
	/// </summary>
	private void CheckBomb()
	{
		State = GAME_STATE.CHECK_BOMB;

		foreach (Stone[] col in stones)
		{
			List<List<Stone>> temp = CheckMatch(col, 4);

			foreach (List<Stone> list in temp)
			{
				MakeBombStone(list);
			}
		}

		for (int i = 0; i < 7; i++)
		{
			Stone[] row = GetStoneRow(i);
			List<List<Stone>> temp = CheckMatch(row, 4);

			foreach (List<Stone> list in temp)
			{
				MakeBombStone(list);
			}
		}

		Check3Match();
	}

	/// <summary>
	/// Same choice as for stars: a swapped stone in the run is kept and becomes the bomb, otherwise
	/// the first stone; the rest are queued and marked.
	/// </summary>
	private void MakeBombStone(List<Stone> StoneList)
	{
		Stone removeStone = null;
		if (StoneList == null)
			return;

		if (swapstones != null)
		{
			foreach (Stone stone in StoneList)
			{
				if (stone == swapstones[0] || stone == swapstones[1])
				{
					removeStone = stone;
					break;
				}
			}
		}
		if (removeStone == null)
		{
			removeStone = StoneList[0];
		}
		removeStoneCount++;
		removeStone.MakeBomb();

		foreach (Stone stone in StoneList)
		{
			if (removeStone != stone)
			{
				AddRemoveList(stone);
				stone.removeMark = true;
			}
		}

		comboTimeCheck = 0;
	}

	/// <summary>
	/// Queues every run of three in all 7 columns and 7 rows. Then one of three paths follows: any
	/// removal scores a combo, clears the hint and starts removal; an unmatched swap is undone;
	/// otherwise CheckMoveable looks for a possible move.
	/// </summary>
	private void Check3Match()
	{
		State = GAME_STATE.CHECK_3MATCH;

		List<Stone[]> list = new List<Stone[]>();
		foreach (Stone[] col in stones)
		{
			list.Add(col);
		}
		for (int i = 0; i < 7; i++)
		{
			list.Add(GetStoneRow(i));
		}

		foreach (Stone[] col in list)
		{
			List<List<Stone>> temp = CheckMatch(col);

			foreach (List<Stone> lis in temp)
			{
				foreach (Stone stone in lis)
				{
					AddRemoveList(stone);
					stone.removeMark = true;
				}
			}
		}


		if (removeList.Count > 0)
		{
			ComboCheck();
			if (hintstones != null)
			{
				foreach (Stone stone in hintstones)
				{
					if (stone != null)
						stone.Nomal();
				}
				hintstones = null;
			}
		
			RemoveStones();
			comboTimeCheck = 0;
		}
		else if (swapstones != null)
		{
			RestoreStone();
		}
		else
		{
			CheckMoveable();
		}
	}

	/// <summary>
	/// Returns every run of at least mathNum equal symbols; NOTHGING and marked stones end a run.
	/// For example a a b b b c d with mathNum 3 gives one run of three b stones, and a null list
	/// gives null.
	/// </summary>
	private List<List<Stone>> CheckMatch(Stone[] list, int mathNum = 3)
	{
		if (list == null)
			return null;

		Stone.SYMBOL symbol = list[0].GetSymbol();
		List<List<Stone>> tempList = new List<List<Stone>>();
		List<Stone> temp = null;
	
		foreach (Stone stone in list)
		{
			if (temp == null)
			{
				temp = new List<Stone>();
				temp.Add(stone);
				symbol = stone.GetSymbol();
				
			}
			else
			{
				Stone.SYMBOL currentSymbol = stone.GetSymbol();
				if (currentSymbol == Stone.SYMBOL.NOTHGING || currentSymbol != symbol || stone.removeMark)
				{
					if (temp.Count >= mathNum)
					{
						tempList.Add(temp);
					}
					// A marked stone starts a run whose symbol is NOTHGING, so no following stone
					// can join it.
					symbol = stone.removeMark ? Stone.SYMBOL.NOTHGING : currentSymbol;
					temp = new List<Stone>();
					temp.Add(stone);
				}
				else
				{
					temp.Add(stone);
				}
			}
		}

		// The last run is only closed after the loop, so it needs this separate test.
		if (temp.Count >= mathNum)
		{
			comboTimeCheck = 0;
			tempList.Add(temp);
		}

		return tempList;
	}
	#endregion

	/// <summary>
	/// Acts only in fever mode, only on the first pass after a swap, and only when removeList
	/// exists: each swapped stone that is being removed also queues its up to 8 neighbours.
	/// </summary>
	private void FeverCheck()
	{
		if (!isFeverMode || chainCount != 1)
			return;

		if (swapstones == null)
			return;
		if (removeList == null)
			return;

		List<Stone> fever = new List<Stone>();
		foreach (Stone stone in removeList)
		{
			if (stone == swapstones[0] || stone == swapstones[1])
			{
				fever.Add(stone);
			}
		}

		foreach (Stone stone in fever)
		{
			List<Stone> aroundList = GetAroundStone(stone);
			foreach (Stone arundStone in aroundList)
			{
				AddRemoveList(arundStone);
			}
		}
	}

	#region 스톤 리무브 처리
    // 리무브 체크해서 각종 제거
	private void RemoveStones()
	{
		State = GAME_STATE.REMOVE_STONE;

		List<Stone> singleRemove = new List<Stone>();
		spRmList = new List<Stone>();
		foreach (Stone stone in removeList)
		{
			if (stone.IsSpecial())
			{
				spRmList.Add(stone);
			}
			else
			{
				singleRemove.Add(stone);
			}
		}

		removeList = singleRemove;

		foreach (Stone stone in removeList)
		{
			stone.Remove();
			removeStoneCount++;
		}
	}

    // 생성된 아이템들을 순서대로 체크함
	private void UseSpecialItems()
	{
		actionList = new List<Stone>();
		List<Stone> list = spRmList;
		spRmList = new List<Stone>();
		checkList = new bool[7, 7];
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 7; y++)
			{
				checkList[x, y] = true;
			}
		}

        foreach (Stone stone in list)
		{
			switch (stone.GetSpecialSymbol())
			{
				case Stone.S_SYMBOL.BOMB:
                    comboTimeCheck = 0;
                    UseBomb2(stone);
                    break;
				case Stone.S_SYMBOL.CROSS:
                    comboTimeCheck = 0;
                    UseCross(stone);
                    break;
				case Stone.S_SYMBOL.STAR:
                    comboTimeCheck = 0;
                    UseStar(stone);
                    break;
				default:
					controller.SetEnabled(true);
					return;
			}
		}
	}

	/// <summary>
	/// Clears a 5×5 square centred on the bomb, clipped to the board; a bomb at (0,0) covers only
	/// the 9 cells with x and y from 0 to 2. Special stones in range are queued to fire next round
	/// instead of being removed now.
	/// </summary>
	private void UseBomb2(Stone bomb)
	{
		if (bomb == null)
			return;

		Position pos = bomb.GetPosition();
		if (checkList[pos.X, pos.Y])
		{
			checkList[pos.X, pos.Y] = false;
			
			actionList.Add(bomb);
			bomb.Remove(UseItemComplete);
			
		}

		for (int x = pos.X - 2; x <= pos.X + 2; x++)
		{
			if (x < 0 || x >= 7)
				continue;

			for (int y = pos.Y - 2; y <= pos.Y + 2; y++)
			{
				if (y < 0 || y >= 7)
					continue;

				Stone stone = stones[x][y];
				if (stone == null || stone == bomb)
					continue;

				if (stone.IsSpecial())
				{
					spRmList.Add(stone);
				}
				else if (checkList[x, y])
				{
					checkList[x, y] = false;
					actionList.Add(stone);
					stone.Bomb(pos, UseItemComplete);
				}
			}
		}
	}

	/// <summary>
	/// Drops null entries and stones whose cell is already empty; it walks a copy from the end so
	/// RemoveAt indices stay valid.
	/// </summary>
	private void RemoveGarbage(List<Stone> list)
	{
		if (list == null)
			return;
		if (list.Count <= 0)
			return;

		Stone[] arr = new Stone[list.Count];
		list.CopyTo(arr);
		for (int i = arr.Length - 1; i >= 0; i--)
		{
			if (arr[i] == null)
			{
				list.RemoveAt(i);
			}
			else
			{
				Position position = arr[i].GetPosition();
				if (stones[position.X][position.Y] == null)
				{
					list.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Ignores stones not in actionList, so a repeated callback has no effect. It clears the cell
	/// and destroys the stone; once no effect is running, it starts the next item round or, if no
	/// specials remain, the drop.
	/// </summary>
	private void UseItemComplete(Stone stone)
	{
		if (stone == null)
			return;
		if (!actionList.Contains(stone))
			return;

		actionList.Remove(stone);
		Position position = stone.GetPosition();
		stones[position.X][position.Y] = null;
		stone.Destroy();

		RemoveGarbage(actionList);

		if (actionList.Count == 0)
		{
			RemoveGarbage(spRmList);
			if (spRmList.Count == 0)
			{
                DropStone();
			}
			else
			{
                UseSpecialItems();
			}
		}
	}

	/// <summary>
	/// Picks a random symbol from 0 to SYMBOL_CNT − 1 (the integer Random.Range excludes its upper
	/// bound), fires a missile at every stone with that symbol and removes each unclaimed one,
	/// along with the star itself.
	/// </summary>
	private void UseStar(Stone star)
	{
		if (star == null)
			return;

		Position starPos = star.GetPosition();

		Stone.SYMBOL type = (Stone.SYMBOL)UnityEngine.Random.Range(0, Stone.SYMBOL_CNT);

		if (checkList[starPos.X, starPos.Y])
		{
			actionList.Add(star);
			checkList[starPos.X, starPos.Y] = false;
			star.Remove(UseItemComplete);
		}

		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				if (stone == null)
					continue;

				if (stone.GetSymbol() == type)
				{
					Position position = stone.GetPosition();
					guiManager.ShootMissile(starPos, position);
					if (checkList[position.X, position.Y])
					{
						checkList[position.X, position.Y] = false;
						actionList.Add(stone);
						stone.Remove(UseItemComplete);
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the whole row and whole column through the cross stone; special stones hit on the way
	/// are queued to fire next round.
	/// </summary>
	private void UseCross(Stone cross)
	{
		if (cross == null)
			return;

		Position pos = cross.GetPosition();
		if (checkList[pos.X, pos.Y])
		{
			checkList[pos.X, pos.Y] = false;
			actionList.Add(cross);
			cross.Remove(UseItemComplete);
		}

		for (int x = 0; x < 7; x++)
		{
			Stone stone = stones[x][pos.Y];
			if (stone != null)
			{
				if (x != pos.X)
				{
					if (stone.IsSpecial())
					{
						spRmList.Add(stone);
					}
					else if (checkList[x, pos.Y])
					{
						checkList[x, pos.Y] = false;
						actionList.Add(stone);
						stone.Cross(pos, UseItemComplete);
					}
				}
			}
		}

		for (int y = 0; y < 7; y++)
		{
			Stone stone = stones[pos.X][y];
			if (stone != null)
			{
				if (y != pos.Y)
				{
					if (stone.IsSpecial())
					{
						spRmList.Add(stone);
					}
					else if (checkList[pos.X, y])
					{
						checkList[pos.X, y] = false;
						actionList.Add(stone);
						stone.Cross(pos, UseItemComplete);
					}
				}
			}
		}
	}

	/// <summary>
	/// Callback for each normal stone removed by RemoveStones: it clears the cell, and when the
	/// last one reports it fires the waiting specials or, if there are none, drops.
	/// </summary>
	public void RemoveComplete(Stone stone)
	{
		if (stone == null)
			return;

		removeList.Remove(stone);
		Position position = stone.GetPosition();
		stones[position.X][position.Y] = null;
		stone.Destroy();

		if (removeList.Count == 0)
		{
			if (spRmList.Count == 0)
			{
				DropStone();
			}
			else
			{
				UseSpecialItems();
			}
		}
	}
	#endregion

	//드랍함수
	private void DropStone()
	{
		int x = 0;
		State = GAME_STATE.DROP_STONE;
		if (dropList == null)
		{
			dropList = new Dictionary<int, DropStone>();
		}
		dropList.Clear();
		foreach (Stone[] col in stones)
		{
			int emptyCount = 0;
			int emptyIndex = -1;
			int index = 0;
			foreach (Stone stone in col)
			{
				if (stone == null)
				{
					emptyCount++;
					if (emptyIndex == -1)
						emptyIndex = index;
				}
				else if (emptyCount > 0)
				{
					// An entry with the same hash key is replaced, not duplicated.
					if (dropList.ContainsKey(stone.GetHashCode()))
					{
						dropList.Remove(stone.GetHashCode());
					}
					DropStone drop = new DropStone();
					drop.stone = stone;
					drop.dropHeight = emptyCount;
					dropList.Add(stone.GetHashCode(), drop);
				}
				index++;
			}

			if (emptyCount > 0)
			{
				MakeDropStone(x, emptyCount);
			}
			x++;
		}

		foreach (DropStone drop in dropList.Values)
		{
			drop.Drop();
		}
	}
	//드랍체크
	private void MakeDropStone(int colNum, int dropHeight)
	{
		int index = 7;
		List<Stone> dropStones = new List<Stone>();

        if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON && mTutoState > eTUTORIAL_STATE.NONE  
            && SpecialWeapons.GetInstance().GetCurrWeaponLife() > 0 )
        {
            for (int i = 0; i < dropHeight; i++)
			{
				DropStone drop = new DropStone();
				Position position = new Position(colNum, index + i);
                drop.stone = MakeStone(position, Stone.SYMBOL.b);
				dropStones.Add(drop.stone);
				drop.dropHeight = dropHeight;
				dropList.Add(drop.stone.GetHashCode(), drop);
			}
		}
		else
		{
			for (int i = 0; i < dropHeight; i++)
			{
				DropStone drop = new DropStone();
				Position position = new Position(colNum, index + i);
				drop.stone = MakeStone(position);
				dropStones.Add(drop.stone);
				drop.dropHeight = dropHeight;
				dropList.Add(drop.stone.GetHashCode(), drop);
			}
		}

		//IF FRUIT STATE MULTIPLY
		int multipleStoneCount = removeStoneCount - checkMultiplyStone;
		if (multipleStoneCount >= multiply_Stone_make_num)
		{
			int multipleMakeNum = multipleStoneCount / multiply_Stone_make_num;

			multipleMakeNum = MakeMultiplyStone(dropStones, multipleMakeNum);

			checkMultiplyStone += multipleMakeNum * multiply_Stone_make_num;
		}
	}

	/// <summary>
	/// Turns up to cnt random new stones into multiply stones worth the GUI multiplier plus one,
	/// and returns how many were actually made.
	/// </summary>
	private int MakeMultiplyStone(List<Stone> stoneList, int cnt)
	{
		int multiply = guiManager.Multiply + 1;

		if (stoneList.Count < cnt) cnt = stoneList.Count;

		for (int i = 0; i < cnt; ++i)
		{
			int index = Random.Range(0, stoneList.Count);
			Stone willMultiple_Stone = stoneList[index];
			willMultiple_Stone.MakeMultiPly(multiply);
			stoneList.Remove(willMultiple_Stone);
		}

		return cnt;
	}

    /// <summary>
    /// During the control lesson, the first drop after the drag shows step 2, whose callback
    /// re-enables input and ends tutorial mode. Each stone is then stored at its new cell, and when
    /// the last one lands the counts are refreshed and a new pass starts.
    /// </summary>
    public void DropComplete(Stone stone)
    {
        if( mTutoState == eTUTORIAL_STATE.DRAGING && Tutorial.CURR_STATE == Tutorial.eSTATE.CONTROL)
        {
            mTutoState = eTUTORIAL_STATE.DRAG_COMPLETE;
            Tutorial.Instance.Show(Tutorial.eSTATE.CONTROL, 2, () => { 
                controller.SetEnabled(true);
                mTutoState = eTUTORIAL_STATE.NONE;
                Tutorial.Instance.Hide();
            });
        }

		if (stone == null)
			return;

		SetPositionStone(stone, stone.GetPosition());

		dropList.Remove(stone.GetHashCode());

		if (dropList.Count <= 0)
		{
			CheckStoneCount();
			CheckStar();
		}
	}

	/// <summary>
	/// Waits until both swapped stones report. A swap involving a star is handled by CheckStarItem
	/// and clears the swap; any other swap goes through the normal checks.
	/// </summary>
	public void MoveComplete(Stone stone)
	{
		if (stone == null)
			return;
		if (swapstones == null)
			return;

		string hashcode = stone.GetHashCode().ToString();
		if (moveList.ContainsKey(hashcode))
		{
			moveList[hashcode].moveComplete = true;
		}

		SetPositionStone(stone, stone.GetPosition());

		foreach (MoveStone move in moveList.Values)
		{
			if (!move.moveComplete)
				return;
		}

		if (CheckStarItem(swapstones[0], swapstones[1]))
		{
			swapstones = null;
		}
		else
		{
			CheckStar();
		}
	}

    // 쉐이크끝내고 돌
	public void ShakeComplete(Stone stone)
	{
		if (stone == null)
			return;

		SetPositionStone(stone, stone.GetPosition());

		shakeList.Remove(stone);
		if (shakeList.Count == 0)
		{
			guiManager.ShakeMessage(false);
			CheckStar();
		}
	}

    // 다시되돌림
	public void RestoreComplete(Stone stone)
	{
		if (stone == null)
			return;

		moveList.Remove(stone.GetHashCode().ToString());
		SetPositionStone(stone, stone.GetPosition());

		if (moveList.Count == 0)
		{
			RemoveCheckComeplete();
		}
	}

	/// <summary>
	/// Collects every stone with a move that would make a run of three (special stones always
	/// count). One is chosen as the hint and the cycle ends; with no moves at all, the board is
	/// shuffled.
	/// </summary>
	private void CheckMoveable()
	{
		State = GAME_STATE.CHECK_MOVEABLE;
		STONE_DIR dir;
		List<MoveableStone> moveableStone = new List<MoveableStone>();
		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				if (IsMoveable(stone, out dir))
				{
					MoveableStone mv;
					mv = new MoveableStone();
					mv.stone = stone;
					mv.dir = dir;

					moveableStone.Add(mv);
				}
			}
		}

		if (moveableStone.Count > 0)
		{


            // 최종적으로 이동가능한 블럭을 출력하는곳.....

			MoveableStone moveable = moveableStone[Random.Range(0, moveableStone.Count)];
            if (mTutoState == eTUTORIAL_STATE.START )
            {
                
                    // On the fixed tutorial board the sixth candidate is used, so the lesson
                    // always hints the same pair.
                    moveable = moveableStone[5];
                
            }
            SetHintstones(moveable);
			RemoveCheckComeplete();
            
		}
		else
		{
			Shakestones();
		}
	}


	#region 웨잇인풋
	/// <summary>
	/// Scores the finished turn from the combo: combo 4 gives index 3, so 300 × Multiply is added
	/// and SpeedBonus is set; combo 15 caps at index 10 (1000); combo 0 adds nothing. Coins grow by
	/// the stones removed, the turn counters reset, and the game waits for input unless it is over.
	/// </summary>
	public void WaitInput()
	{
		chainCount = 0;
		if (removeStoneCount > 0)
		{
			comboTimeCheck = 0;

			if (!isFeverMode)
				guiManager.AddFeverGage();

            int index = guiManager.Combo - 1;
            if (index > 10)
                index = 10;

            if (index >= 0)
            {
                int[] scores = {200, 200, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
                int validScore = scores[index] * guiManager.Multiply;
                
                guiManager.Score += validScore;
                if (index >= 3)
                    guiManager.SpeedBonus = validScore;
            }
            guiManager.Coin += removeStoneCount;
		}
		timeCheck = 0;
		removeStoneCount = 0;
		checkMultiplyStone = 0;

		// 게임오버가된경우에는 웨잇인풋을 돌리지않음.
		if (State < GAME_STATE.GAME_OVER)
		{
			controller.SetEnabled(true);
			State = GAME_STATE.WAIT_INPUT;
		}
	}

	/// <summary>
	/// Returns a new array holding row y across all columns; changing it does not change the board.
	/// </summary>
	private Stone[] GetStoneRow(int row)
	{
		Stone[] list = new Stone[7];
		for (int i = 0; i < 7; i++)
		{
			list[i] = stones[i][row];
		}
		return list;
	}
    #endregion

    #region 게터세터 및 기타 함수
    public static StoneManager GetInstance()
	{
		return _instance;
	}

	/// <summary>
	/// Returns false for a stone already queued; otherwise it queues the stone and fixes its score
	/// from the combo and chain values at this moment.
	/// </summary>
	public bool AddRemoveList(Stone stone)
	{
		if (!removeList.Contains(stone))
		{
			removeList.Add(stone);
			stone.SetScore(ComputeScore());

			return true;
		}

		return false;
	}

	/// <summary>
	/// With combo 3, chain 2 and multiplier 2: (50 + 10·2 + 5·1) · 2 = 150.
	/// </summary>
	public int ComputeScore()
	{
		int score = DEFAULT_SCORE;
		if (guiManager.Combo > 1)
			score += 10 * (guiManager.Combo - 1);

		if (chainCount > 1)
			score += 5 * (chainCount - 1);

		score *= guiManager.Multiply;

		return score;
	}
    #endregion

    #region 스톤구분 처리부분
    // 기본 스톤 스왑
	private void SwapStone(Stone a, Stone b)
	{
		if (a == null || b == null)
			return;

		State = GAME_STATE.SWAP_STONE;
		Position posA = a.GetPosition().Clone();
		Position posB = b.GetPosition().Clone();

		if (a.IsAdjoin(posB))
		{
			if (swapstones != null)
			{
				swapstones = null;
			}
			swapstones = new Stone[2] { a, b };

			moveList = new Dictionary<string, MoveStone>();

			MoveStone temp = new MoveStone();
			temp.stone = a;
			moveList.Add(a.GetHashCode().ToString(), temp);

			temp = new MoveStone();
			temp.stone = b;
			moveList.Add(b.GetHashCode().ToString(), temp);

			a.Move(posB, true, Stone.move_sec);
			b.Move(posA, false, Stone.move_sec);

			stones[posB.X][posB.Y] = a;
			stones[posA.X][posA.Y] = b;
		}
		else
		{
			if (swapstones != null)
			{
				foreach (Stone stone in swapstones)
				{
					stone.Deselect();
				}
			}
			swapstones = null;
			
			// 게임오버가된경우에는 웨잇인풋을 돌리지않음.
			if (State < GAME_STATE.GAME_OVER)
			{
				State = GAME_STATE.WAIT_INPUT;
			}
		}
	}
	// 무브리스턴에서 다시 제자리로 돌려주는부분
	private void RestoreStone()
	{
		if (swapstones != null)
		{
			State = GAME_STATE.RESTORE_STONE;
			foreach (Stone stone in swapstones)
			{
				if (stone != null)
				{
					stone.Restore();
				}
			}
		}
	}

    // 움직이는 스톤체크 부분......
	private bool IsMoveable(Stone stone, out STONE_DIR dir)
	{
		if (stone == null)
		{
			dir = STONE_DIR.NOTHING;
			return false;
		}

		Position position = stone.GetPosition();

		if (stone.IsSpecial())
		{
			dir = STONE_DIR.NOTHING;
			return true;
		}

		List<Stone[]> list = new List<Stone[]>();
		List<STONE_DIR> dirList;
		List<List<Stone>> checkResult;
		dirList = new List<STONE_DIR>();
		// Left as DOWN when no move is found and the method returns false.
		dir = STONE_DIR.DOWN;

		if (position.X > 0)
		{
			Stone[] temp = GetStoneRow(position.Y);
			temp[position.X] = temp[position.X - 1];
			temp[position.X - 1] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.LEFT);

			temp = CopyStoneArray(stones[position.X - 1]);
			temp[position.Y] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.LEFT);
		}
		if (position.X < 6)
		{
			Stone[] temp = GetStoneRow(position.Y);
			temp[position.X] = temp[position.X + 1];
			temp[position.X + 1] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.RIGHT);

			temp = CopyStoneArray(stones[position.X + 1]);
			temp[position.Y] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.RIGHT);
		}
		if (position.Y > 0)
		{
			Stone[] temp = GetStoneRow(position.Y - 1);
			temp[position.X] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.DOWN);

			temp = CopyStoneArray(stones[position.X]);
			temp[position.Y] = temp[position.Y - 1];
			temp[position.Y - 1] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.DOWN);
		}
		if (position.Y < 6)
		{
			Stone[] temp = GetStoneRow(position.Y + 1);
			temp[position.X] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.UP);

			temp = CopyStoneArray(stones[position.X]);
			temp[position.Y] = temp[position.Y + 1];
			temp[position.Y + 1] = stone;
			list.Add(temp);
			dirList.Add(STONE_DIR.UP);
		}

		int cnt = 0;
		foreach (Stone[] col in list)
		{
			checkResult = CheckMatch(col);
			if (checkResult.Count > 0)
			{
				dir = dirList[cnt];

				return true;
			}

			cnt++;
		}

		return false;
	}

	/// <summary>
	/// Shallow copy: the stones are shared, only the array is new.
	/// </summary>
	private Stone[] CopyStoneArray(Stone[] arr)
	{
		Stone[] newList = new Stone[arr.Length];
		for (int i = 0; i < arr.Length; i++)
		{
			newList[i] = arr[i];
		}
		return newList;
	}

    // 이동가능한 블럭이 있을 경우 팁제공이을 위해 제공됨
	private void SetHintstones(MoveableStone mvStone)
	{
		HideHint();
		hintstones = new Stone[2];
		hintstones[0] = mvStone.stone;
		if (mvStone.stone.IsSpecial())
		{
			hintstones[1] = null;
		}
		else
		{
			Position position = mvStone.stone.GetAdjoinPosition(mvStone.dir);
			hintstones[1] = stones[position.X][position.Y];
		}
	}

	/// <summary>
	/// Returns the hinted stones to normal display and drops the hint.
	/// </summary>
	private void HideHint()
	{
		if (hintstones != null)
		{
			foreach (Stone stone in hintstones)
			{
				if (stone != null)
					stone.Nomal();
			}
		}
		hintstones = null;
	}

	/// <summary>
	/// Called every frame once the hint is due, so the hint stays lit.
	/// </summary>
	private void ShowHint()
	{
		if (hintstones == null)
			return;

		foreach (Stone stone in hintstones)
		{
			if (stone != null)
				stone.Hint();
		}
	}

	/// <summary>
	/// Places all 49 stones in a random order on the board and animates each to its new cell. The
	/// SHAKE_STONES state keeps Update enabled, and ShakeComplete checks the board once all have
	/// landed.
	/// </summary>
	private void Shakestones()
	{
		State = GAME_STATE.SHAKE_STONES;
		guiManager.ShakeMessage(true);

		List<Stone> temp = new List<Stone>();
		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				temp.Add(stone);
			}
		}

		shakeList = new List<Stone>();
		for (int i = 0; i < 7; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				int rand = Random.Range(0, temp.Count);
				Stone stone = temp[rand];
				shakeList.Add(stone);
				stones[i][j] = stone;
				stones[i][j].Shake(new Position(i, j));
				temp.Remove(stone);
			}
		}
	}

	/// <summary>
	/// Two stars clear the whole board; a star with any other stone clears the star and every stone
	/// with the other stone's symbol. Returns true in both cases so MoveComplete skips the normal
	/// checks, and false otherwise.
	/// </summary>
	private bool CheckStarItem(Stone a, Stone b)
	{
		if (a == null || b == null)
			return false;

		State = GAME_STATE.CHECK_STAR_ITEM;

		if (a.IsSpecial() && a.GetSpecialSymbol() == Stone.S_SYMBOL.STAR)
		{
			if (b.IsSpecial() && b.GetSpecialSymbol() == Stone.S_SYMBOL.STAR)
			{
				//remove all
				RemoveAll();
				return true;
			}
			else
			{
				AddRemoveList(a);
				RemoveSymbol(b.GetSymbol());
				return true;
			}
		}
		else if (b.IsSpecial() && b.GetSpecialSymbol() == Stone.S_SYMBOL.STAR)
		{
			if (a.IsSpecial() && a.GetSpecialSymbol() == Stone.S_SYMBOL.STAR)
			{
				//remove all
				RemoveAll();
				return true;
			}
			else
			{
				AddRemoveList(b);
				RemoveSymbol(a.GetSymbol());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Queues every stone; RemoveStones then removes the normal ones and sends the specials to fire
	/// afterwards.
	/// </summary>
	private void RemoveAll()
	{
		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				AddRemoveList(stone);
			}
		}

		RemoveStones();
	}

	/// <summary>
	/// Queues every stone whose symbol matches, then removes them like RemoveAll.
	/// </summary>
	private void RemoveSymbol(Stone.SYMBOL symbol)
	{
		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				if (stone.GetSymbol() == symbol)
				{
					AddRemoveList(stone);
				}
			}
		}
		RemoveStones();
	}
	public void MultiplyStoneRemove()
	{
		MultiplyStoneUpgrade();
	}
	
	/// <summary>
	/// Sets every multiply stone on the board to the GUI multiplier plus one.
	/// </summary>
	private void MultiplyStoneUpgrade()
	{
		int multiply = guiManager.Multiply + 1;

		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				if (stone == null)
					continue;

				if (stone.IsMultiply())
				{
					stone.MakeMultiPly(multiply);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Reloads the Game scene, which rebuilds the board from Start.
	/// </summary>
	public void RestartGame()
	{
		SceneManager.LoadScene("Game");
	}

    // 생성 스톤이 오른쪽, 왼쪽, 위, 아래에 3개가 일치할 경우 무지방지를 위해생성
	private bool SetNoMathStone(Position position, Stone stone)
	{
		List<Stone.SYMBOL> symbols = new List<Stone.SYMBOL>();
		for (int i = 0; i < Stone.SYMBOL_CNT; i++)
		{			
			Stone.SYMBOL symbol = (Stone.SYMBOL)i;
			symbols.Add(symbol);		
		}
			

        List<STONE_DIR> dirs = new List<STONE_DIR>();
        dirs.Add(STONE_DIR.LEFT);
        dirs.Add(STONE_DIR.RIGHT);
        dirs.Add(STONE_DIR.UP);
        dirs.Add(STONE_DIR.DOWN);

		foreach (STONE_DIR dir in dirs)
		{
			Position adjoin = position.GetAdjoinPosition(dir);

			if (adjoin.OutOfRange()) continue;

			Stone adjoinStone = stones[adjoin.X][adjoin.Y];
			if (adjoinStone != null)
			{
				symbols.Remove(adjoinStone.GetSymbol());
			}
		}

		if (symbols.Count > 0)
		{
			Stone.SYMBOL symbol = symbols[Random.Range(0, symbols.Count)];
			stone.SetSymbol(symbol);
			return true;
		}

		return false;
	}

    //마지막 파파팡
	private void LastPang()
	{
        SoundManager.GetInstance().PlayTimeOver();
		RemoveCheckComeplete = LastAttack;
        LastAttack();
		guiManager.HurryUp = false;
	}

	private void LastAttack()
	{
		State = GAME_STATE.LAST_ATTACK;
		StartCoroutine(WaitLastAttackStart());
	}

    //특수무기가 있는지 체크해서 있으면 생성 없으면 최종 무기 생성
	IEnumerator WaitLastAttackStart()
	{
		if (!mIsPlayBonusTime) yield return new WaitForSeconds(0.5f);

		foreach (Stone[] col in stones)
		{
			foreach (Stone stone in col)
			{
				if (stone == null) continue;

				if (stone.IsSpecial())
				{
					if ( !mIsPlayBonusTime)
					{
						mIsPlayBonusTime = true;
						guiManager.ShowLastAttackEffect();
					}

					spRmList = new List<Stone>();
					spRmList.Add(stone);
					UseSpecialItems();
					yield break;
				}
			}
		}

		if (mIsBoosterAll || mBooster.GetOption(Booster.eTYPE.FINAL_ATTACK))
		{
			// 최종공격 쿨타임쓸 경우 보스 남은 hp까지 강화됨..
			BoosterFinalAttack();
		}
		else
		{
            PlayerCharacter.mStateAttack = 2;
            WaitLastAttack();
		}
	}

	private void WaitLastAttack()
	{
		State = GAME_STATE.WAIT_LAST_ATTACK;
	}

	/// <summary>
	/// Returns the neighbour in the given direction (UP is y + 1), or null for a null stone or a
	/// cell off the board.
	/// </summary>
	public Stone GetAdjoinStone(Stone stone, STONE_DIR dir)
	{
		if (stone == null)
			return null;

		Position position = stone.GetPosition();

		switch (dir)
		{
			case STONE_DIR.DOWN:
				position.Y--;
				break;
			case STONE_DIR.LEFT:
				position.X--;
				break;
			case STONE_DIR.RIGHT:
				position.X++;
				break;
			case STONE_DIR.UP:
				position.Y++;
				break;
		}

		if (position.X < 0 || position.X >= 7 || position.Y < 0 || position.Y >= 7)
		{
			return null;
		}

		return stones[position.X][position.Y];
	}

	/// <summary>
	/// Returns up to 8 surrounding stones, fewer at edges, so a corner gives 3; null cells are
	/// included as null entries.
	/// </summary>
	public List<Stone> GetAroundStone(Stone stone)
	{
		if (stone == null)
			return null;

		Position position = stone.GetPosition();

		List<Stone> list = new List<Stone>();
		foreach (int x in new int[] { position.X - 1, position.X, position.X + 1 })
		{
			if (x < 0 || x >= 7)
				continue;
			foreach (int y in new int[] { position.Y - 1, position.Y, position.Y + 1 })
			{
				if (y < 0 || y >= 7)
					continue;

				list.Add(stones[x][y]);
			}
		}
		list.Remove(stone);
		return list;
	}

	/// <summary>
	/// Sets the fever flag and hands the fever duration to the GUI.
	/// </summary>
	public void StartFeverMode()
	{
		isFeverMode = true;
		guiManager.FeverTime = fever_time;
	}

	public void EndFeverMode()
	{
		isFeverMode = false;
	}

	public bool IsFeverMode()
	{
		return isFeverMode;
	}

	/// <summary>
	/// Has no effect before the game starts. Deactivating the GameObject stops Update and any
	/// coroutines running on this component.
	/// </summary>
	public void Pause(bool _showPause)
	{
		if (!IsStart)
			return;

		isPause = true;
		guiManager.Pause();
		controller.SetEnabled(!isPause);

		if(_showPause)
			pausePop.Popup();

		gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets time scale, reactivates the board and calls WaitInput, which scores and resets the
    /// turn counters before accepting input again.
    /// </summary>
    public void Restart()
	{
		if (!IsStart)
			return;
        Time.timeScale = 1;
        enabled = true;
		isPause = false;

		guiManager.Restart();
		controller.SetEnabled(!isPause);
		gameObject.SetActive(true);

		WaitInput();
	}

	/// <summary>
	/// Ignored during any tutorial phase and after time over.
	/// </summary>
	public void TogglePause()
	{
        if (mTutoState >= eTUTORIAL_STATE.START ) return;
        if ( IsTimeOver) return;
        if ( isPause )
        {            
            Restart();
        }
        else
        {
            Pause(true);
        }
	}

	#region 카운트처리 코드
    // 끝에서부터 현재 위치까지 해당 블록이랑 같으면 카운트 처리 함
	private int GetLeftCount(Stone stone)
	{
		if (stone == null)
			return 0;

		Stone.SYMBOL symbol = stone.GetSymbol();

		if (symbol == Stone.SYMBOL.NOTHGING)
			return 0;

		Position position = stone.GetPosition();
		int x = position.X - 1;
		int y = position.Y;

		int loop = 0;
		while (x >= 0)
		{
			// The decrement sits in the condition, so it runs only after the null test passes; a
			// null cell stops the count without moving x.
			if (stones[x][y] == null || stones[x--][y].GetSymbol() != symbol)
			{
				break;
			}
			loop++;
		}
		return loop;
	}
    // 끝에서부터 현재 위치까지 해당 블록이랑 같으면 카운트 처리 함
	private int GetRightCount(Stone stone)
	{
		if (stone == null)
			return 0;

		Stone.SYMBOL symbol = stone.GetSymbol();

		if (symbol == Stone.SYMBOL.NOTHGING)
			return 0;

		Position position = stone.GetPosition();
		int x = position.X + 1;
		int y = position.Y;

		int loop = 0;
		while (x < 7)
		{
			if (stones[x][y] == null || stones[x++][y].GetSymbol() != symbol)
			{
				break;
			}
			loop++;
		}
		return loop;
	}
    // 끝에서부터 현재 위치까지 해당 블록이랑 같으면 카운트 처리 함
	private int GetUpCount(Stone stone)
	{
		if (stone == null)
			return 0;

		Stone.SYMBOL symbol = stone.GetSymbol();

		if (symbol == Stone.SYMBOL.NOTHGING)
			return 0;

		Position position = stone.GetPosition();
		int x = position.X;
		int y = position.Y + 1;

		int loop = 0;
		while (y < 7)
		{
			if (stones[x][y] == null || stones[x][y++].GetSymbol() != symbol)
			{
				break;
			}
			loop++;
		}
		return loop;
	}
    // 끝에서부터 현재 위치까지 해당 블록이랑 같으면 카운트 처리 함
	private int GetDownCount(Stone stone)
	{
		if (stone == null)
			return 0;

		Stone.SYMBOL symbol = stone.GetSymbol();

		if (symbol == Stone.SYMBOL.NOTHGING)
			return 0;

		Position position = stone.GetPosition();
		int x = position.X;
		int y = position.Y - 1;

		int loop = 0;
		while (y >= 0)
		{
			if (stones[x][y] == null || stones[x][y--].GetSymbol() != symbol)
			{
				break;
			}
			loop++;
		}
		return loop;
	}
	#endregion

    /// <summary>
    /// Calls Koong on every stone currently on the board, skipping empty cells.
    /// </summary>
    public void Koong()
    {
        foreach (Stone[] col in stones)
        {
            foreach (Stone stone in col)
            {
                if( stone != null)
                    stone.Koong();
            }
        }
    }

}
