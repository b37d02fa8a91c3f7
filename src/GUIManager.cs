/*
 * Central in-game HUD controller, reached through the static GetInstance, which Awake sets.
 * Property setters store a value and push it to a label or effect: coin, score, multiplier, combo
 * (also tracking the highest), time limit (held by TimeLimitEffect) and fever time (switching the
 * player's form). While enabled, Update counts down the time, raises hurry-up at 10 s, counts down
 * fever, and on time-out ends fever, calls TimeOver and disables itself. Awake disables it, so
 * Restart is needed before the countdown runs. It also drives the final-attack booster sequence.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour {
    public UILabel lCoin;
	public UILabel lScore;
	public UILabel lMultiply;
	public Combos combos;
	public TimeBonus timeBonus;
    public StartCounter counter;
	public StoneManager stoneManager;
    public StoneScoreEffectManager stoneScoreManager;
	public WeaponEffectManager weaponManager;
    public GameObject shakeMessage;
    public LastAttackEffect lastAttackEffect;
    public FeverEffect feverEffect;
    public TimeLimitEffect timeLimitEffect;
	public GameObject hurryUpObj;		//hurry up!
    public PlayerCharacter player;
    private int coin;
	private int score;
	private int multiply = 1;
    private int combo;
    private int maxCombo; 
    private float feverTime;
    public bool isPlayHurryup;

    private static GUIManager _instance;

    public int Coin
    {
        get { return coin; }
        set {
            coin = value;
            SetLabel(lCoin, coin);
        }
    }

	public int Score
	{
		get { return score; }
		set { 
			score = value;
			// With this pattern, 1234 shows as 1,234 (the separator depends on the culture), and 0
			// shows as an empty label.
			SetLabel(lScore, value.ToString("#,###"));
		}
	}

	public int Multiply
	{
		get { return multiply; }
		set { 
			multiply = value;
			SetLabel(lMultiply, "x" + value);
		}
	}

    public int Combo
    {
        get { return combo; }
        set {
            combo = value;
            // maxCombo only grows; GetMaxCombo reports it.
            if (value > maxCombo)
            {
                maxCombo = value;
            }
            // A combo of 0 or 1 hides the combo display; from 2 upward it is shown.
            if (combo <= 1)
            {
                combos.Hide();
            }
            else
            {
                combos.ShowCombo(value);
            }
        }
    }

    public float TimeLimit
    {
        get { return timeLimitEffect.TimeLimit; }
        set { timeLimitEffect.TimeLimit = value; }
    }

    public int SpeedBonus
    {
        set { timeBonus.Show(value); }
    }

    public float FeverTime
    {
        get { return feverTime; }
        set {
            // Only a rise in fever time switches to fever form. Update lowers it every frame
            // without triggering this.
            if( feverTime < value)
            {
                player.FeverForm();
            }

            feverTime = value;
            // At zero or below, the player returns to normal form and the fever background is
            // removed.
            if (value <= 0)
            {
                player.NormalForm();
                feverEffect.FeverEnd();
            }
        }
    }

    //hurry upフラグ
	public bool HurryUp{
		set{ hurryUpObj.SetActive(value); }
	}

	private void SetLabel(UILabel label, object obj)
	{
        label.text = obj.ToString();
	}

    public void StartCount()
    {
        counter.StartCount();
    }

    public void ShowStoneScore(Position position, int score)
    {
        stoneScoreManager.ShowStoneScore(position, score);
    }

    public void ShowCrossEffect(Position position)
    {
        stoneScoreManager.ShowCrossEffect(position);
    }

	public void WeaponAttack(Vector3 position)
	{
		weaponManager.Attack ( position );
	}

	public void ShootMissile(Position start, Position end)
	{
		weaponManager.ShootMissile ( start, end );
	}

    public void ShakeMessage(bool show)
    {
        shakeMessage.SetActive(show);
    }

    public void ShowLastAttackEffect()
    {
        lastAttackEffect.Show();
        SoundManager.GetInstance().PlayBonusTime();
    }

    public void SetLastActionFunc(LastAttackEffect.ActionFunction actionFunc)
    {
        lastAttackEffect.SetActionFunc(actionFunc);
    }

    public void HideLastAttackEffect()
    {
        lastAttackEffect.Hide();
    }

    public void AddFeverGage()
    {
        feverEffect.FeverGage++;
    }

    public int GetMaxCombo()
    {
        return maxCombo;
    }

	// Use this for initialization
	void Awake () {
		enabled = false;
        _instance = this;
        // Going through the setter hides the combo display at start.
        Combo = 0;
	}

    //ブースターの愛を最終攻撃
    public void FinalAttack()
    {
        //Add Explosion
        AttackExplosion.MakeExplosion(weaponManager.transform, new Vector3(240, 440, 0));

        // Drops the current monster's HP below zero before the special death is played.
        MonsterManager.CurrentMonster.Hp = -1;

        MonsterManager.CurrentMonster.SpecialAttackDeath();
    }

    //出撃
    public IEnumerator StartFinalAttack()
    {
        // Waits frame by frame until a monster exists, then sends the player to 0.1 units left of
        // its x.
        while (MonsterManager.CurrentMonster == null)
        {
            yield return new WaitForEndOfFrame();
        }

        player.BoosterFinalAttack(MonsterManager.CurrentMonster.transform.position.x - 0.1f);
    }
	
	// Update is called once per frame
	void Update () {
        // Any tutorial state above NONE freezes the timers.
        if (stoneManager.mTutoState > StoneManager.eTUTORIAL_STATE.NONE)
            return;

		// Timeゲージ
		if (TimeLimit > 0f) {
			TimeLimit -= Time.deltaTime;

            //ハリーアップ表示フラグ
            if (isPlayHurryup == false && TimeLimit <= 10f)
            {
                isPlayHurryup = true;
                SoundManager.GetInstance().PlayHurryUp();
                HurryUp = true;
            }

			if( TimeLimit <= 0f ){
				TimeLimit = 0f;
			}
		}

        //フィーバーゲージ
        if (stoneManager.IsFeverMode())
        {
            // Reading below zero ends fever mode and resets the gauge. The setter has already
            // switched the form back at zero or below.
            FeverTime -= Time.deltaTime;
            if(FeverTime < 0)
            {
                stoneManager.EndFeverMode();
                feverEffect.FeverGage = 0;
            }
        }

		// check finish game
		if( TimeLimit <= 0f ){
			// 피버모드 체크
            if (stoneManager.IsFeverMode())
            {
                stoneManager.EndFeverMode();
            }

			stoneManager.TimeOver();
            enabled = false;
		}
	}

    public static GUIManager GetInstance()
    {
        return _instance;
    }

    public void Pause()
    {
        enabled = false;
    }

    public void Restart()
    {
        enabled = true;
    }
}
