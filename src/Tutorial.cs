/*
 * Runs the tutorial overlay: a single instance that shows one localized hint per state and step,
 * lays out its buttons, the mGamma object and a pointing hand, and animates the hand with
 * coroutines that restart themselves. Callers get it through Instance and call Show with a state,
 * step and callback. ClickOK then either moves to the next step or returns control through that
 * callback. The state and step are static, so they outlive Hide, which destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Values are compared as numbers: IDLE shares 0 with NONE, so STORY is 1, CONTROL 2, FRUIT 3,
	/// WEAPON 4 and COMPLETE 8, and IsComplete relies on COMPLETE being the highest.
	/// </summary>
	public enum eSTATE
	{
		NONE,
		IDLE = NONE,
		STORY,
		CONTROL,
		FRUIT,
		WEAPON,
		FIRST_MONEY,
		GOOUT_STORY,
		END,
		COMPLETE
	}

	[SerializeField] private UIPanel mPanel;
	[SerializeField] private GameObject mGamma;
	[SerializeField] private Transform mHand;
	[SerializeField] private GameObject mInfoGroup;
	[SerializeField] private UILabel mUILabel;
	[SerializeField] private GameObject mOKBtn;
	[SerializeField] private GameObject mReadyBtn;
	[SerializeField] private GameObject mWeaponShopBtn;
	[SerializeField] private GameObject mUpgradeBtn;
	[SerializeField] private GameObject mRandomBtn;
	[SerializeField] private GameObject mEquipBtn;
	[SerializeField] private GameObject mStartBtn;


	public UISprite upGradeSprite;
	public UILabel lFruitLevel;
	public UILabel lFruitDamage;
	public UILabel lFruitMeat;
	public UILabel lFruitState;
	public GameObject[] mWeapon;
	public UISprite[] mWeaponSprite;
	public UISprite[] mWeaponGrade;

	/// <summary>
	/// Set by Awake and read by Instance, which reloads the prefab when this is null or destroyed.
	/// </summary>
	private static Tutorial mInst;
	/// <summary>
	/// Callback from the latest Show, kept for ClickOK; a Show without one clears it.
	/// </summary>
	private Action mCallback;

	/// <summary>
	/// Hint tables are indexed directly by the step passed to Show, so a step must be below the
	/// table's length (5 control, 4 fruit, 10 weapon, the same in every language). Empty entries
	/// blank the label on steps where only the hand guides.
	/// </summary>
	private readonly string[] STR_TEXT_CONTROL_KO = new string[]
	{
		"사악한 공룡들에게 복수하고 싶니? 공룡을 해치우는 법을 알려줄 수 있으니 따라오렴."
		, "3개 이상의 룬을 한 줄로 연결하여 공룡을 공격해봐!"
		, "잘했어! 천잰가 자네? 4개 이상 룬을 연결하거나 +로 연결하면 다양한 특수폭탄이 생성되니 기억해둬."
		, "보상으로 200고기를 주겠네. 이제 난 짜질 테니까, 혼자 공룡들을 무찔러보게. 행운을 비네. 뿅~"
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_FRUIT_KO = new string[]
	{
		"어때? 쉽지 않지? 좀 더 강해지는 법을 알려주겠네. 따라오게."
		, string.Empty
		, "아까 준 200고기로 과일을 업그레이드 해보게나. 공룡을 무찌르는 게 도움이 될 걸세. 뭐하고 있나! 어서 하지 않고."
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_WEAPON_KO = new string[]
	{
		"아무래도 맨 손으로는 힘들어 보이는군. 이번엔 무기 사용법을 알려주겠네. 따라오게."
		, string.Empty
		, string.Empty
		, "여기는 무기샵이란다. 처음이니까 한 번 뽑을 수 있게 해줄게. 얼른 해봐"
		, string.Empty
		, "이제 장착을 해보자!"
		, string.Empty
		, "장착완료! 이제 무기사용법을 알려주마."
		, "네가 가진 무기를 표시해 준단다. 같은 색깔의 룬을 정해진 개수만큼 파괴하면 무기가 사용된단다."
		, "무기 사용 성공! 더 좋은 무기들을 장착해서 더 많은 공룡을 무찌르거라."
	};

	private readonly string[] STR_TEXT_CONTROL_EN = new string[]
	{
		"Do you want to get even with the evil dinosaurs? Follow me. I'll teach you how to fight them."
		, "Connect 3 or more runes in a row to attack the dinosaur."
		, "Good job--you're genius! You can create various bombs by connecting 4 or more runes in a row or crosswise."
		, "I'll give you 200 Meat as your reward. Now I'm going to leave. Good luck hunting dinosaurs on your own. *Poof*"
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_FRUIT_EN = new string[]
	{
		"Not easy, huh? I'll teach you how to become stronger. Follow me."
		, string.Empty
		, "Use the 200 Meat I gave you to upgrade your fruit. It'll help you fight dinosaurs. ...Why aren't you upgrading your fruit already? Go ahead."
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_WEAPON_EN = new string[]
	{
		"You're struggling to fight barehanded. I'll teach you how to use weapons. Follow me."
		, string.Empty
		, string.Empty
		, "This is the Weapon Shop. I'll let you draw once for free. Come on, try it."
		, string.Empty
		, "Now, equip the weapon."
		, string.Empty
		, "You equipped the weapon. Now let me teach you how to use it."
		, "This shows the weapon you're using. To use the weapon, destroy the required number of the selected runes."
		, "You used the weapon. Get better weapons, and it'll be easier to fight dinosaurs."
	};

	private readonly string[] STR_TEXT_CONTROL_ES = new string[]
	{
		"¿Quieres vengarte de los dinosaurios malignos? Sígueme. Te enseñaré cómo luchar contra ellos."
		, "Conecta 3 o más runas en una fila para atacar al dinosaurio."
		, "Bien hecho, ¡eres genial! Puedes crear varias bombas conectando 4 o más runas en una fila o en diagonal."
		, "Te daré 200 en carne como recompensa. Ahora me iré. Buena suerte cazando dinosaurios tú solo. *Puff*"
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_FRUIT_ES = new string[]
	{
		"No es fácil, ¿eh? Te enseñaré cómo volverte más fuerte. Sígueme."
		, string.Empty
		, "Usa los 200 de carne que te di para actualizar tus frutos. Te ayudarán a luchar contra los dinosaurios. ...¿Por qué no estás actualizando tus frutos ya? Sigue adelante."
		, string.Empty
	};
	
	private readonly string[] STR_TEXT_WEAPON_ES = new string[]
	{
		"Ya casi no puedes combatir con las manos. Te enseñaré cómo usar armas. Sígueme."
		, string.Empty
		, string.Empty
		, "Esta es la Tienda de armas. Te dejaré sacar una en forma gratuita. Vamos, inténtalo."
		, string.Empty
		, "Ahora, equipa el arma."
		, string.Empty
		, "Ya equipaste el arma. Ahora déjame enseñarte cómo usarla."
		, "Esto muestra el arma que estás usando. Para usar el arma, destruye el número necesario de runas."
		, "Ya utilizaste el arma. Consigue mejores armas, y te será más fácil luchar contra los dinosaurios."
	};

	/// <summary>
	/// Static so the state survives the instance being destroyed.
	/// </summary>
	private static eSTATE mCurrState = eSTATE.NONE;

	/// <summary>
	/// 현재 진행 중인 튜토리얼 상태
	/// </summary>
	public static eSTATE CURR_STATE
	{
		get { return mCurrState; }
		set { mCurrState = value; }
	}
	/// <summary>
	/// 유저 정보에 저장된 튜토리얼 현재 상태값
	/// </summary>
	public static eSTATE SAVE_STATE
	{
		get
		{
			int _tutoStep = AppGameData.mInfoUser.tutorial_step;
			
			Util.Log("tuto_step = " + _tutoStep.ToString());

			// Saved step 0 resumes at CONTROL and 1 at WEAPON; any other value, negatives
			// included, counts as COMPLETE, and FRUIT is never returned.
			if(_tutoStep == 0)
			{
				return eSTATE.CONTROL;
			}
			else if(_tutoStep == 1)
			{
				return eSTATE.WEAPON;
			}

			return eSTATE.COMPLETE;
		}
	}
	
	/// <summary>
	/// 튜토리얼이 완료 됐는지
	/// </summary>
	public static bool IsComplete
	{ 
		get 
		{
			// True only when SAVE_STATE is COMPLETE, the highest value; tutorial_step 1 gives
			// WEAPON (4) < 8, so false.
			if (SAVE_STATE < eSTATE.COMPLETE) 
			{
				return false;
			}
			
			return true; 
		}
	}

	public static int CURR_STEP { get; set; }

	public static Tutorial Instance
	{
		get
		{
			if (mInst == null)
			{
				// Instantiating runs the prefab's Awake, which already sets mInst and hides the
				// object; without a Tutorial component on the prefab, mInst ends up null.
				GameObject go = Instantiate(UnityEngine.Resources.Load("Prefabs/Tutorial")) as GameObject;
				mInst = go.GetComponent<Tutorial>();
			}

			return mInst;
		}
	}

	void Awake ()
	{
		mInst = this;
		gameObject.SetActive(false);
	}

	private void Clear()
	{
		mGamma.SetActive(true);
		mHand.gameObject.SetActive(true);
		// Weapon step 8 rotates the hand relative to its current rotation, so this reset keeps the
		// rotations from adding up across Show calls.
		mHand.localRotation = Quaternion.identity;
		mInfoGroup.SetActive(true);
		mOKBtn.SetActive(true);
		mReadyBtn.SetActive(true);
		mWeaponShopBtn.SetActive(false);
		mUpgradeBtn.SetActive(false);
		mRandomBtn.SetActive(false);
		mEquipBtn.SetActive(false);
		mStartBtn.SetActive(false);
		// Stops the last step's hand animation before the new step starts its own.
		StopAllCoroutines();
	}

	/// <summary>
	/// 튜토리얼 텍스트를 설정하고 보여줍니다.
	/// </summary>
	public void Show(eSTATE _state, int _step, Action _callback = null)
	{
		Clear();

		// Must run before the StartCoroutine calls below, because Unity starts no coroutine on an
		// inactive GameObject.
		gameObject.SetActive(true);

		CURR_STATE = _state;
		CURR_STEP = _step;
		mCallback = _callback;

		string _txt = string.Empty;

		if (_state == eSTATE.CONTROL)
		{
			mReadyBtn.SetActive(false);

			SystemLanguage curSys = AppGameData.mSystemLanguage;
			Util.Log("Tutorial Show syslang = " + curSys.ToString());
			
			// Only Spanish and Korean have their own tables; any other system language falls back
			// to English.
			if(curSys == SystemLanguage.Spanish)
			{
				_txt = STR_TEXT_CONTROL_ES[_step];
			}
			else if(curSys == SystemLanguage.Korean)
			{
				_txt = STR_TEXT_CONTROL_KO[_step];
			}
			else
			{
				_txt = STR_TEXT_CONTROL_EN[_step];
			}

			// Each step branch changes only what differs from the Clear layout; a step with no
			// branch keeps that layout.
			if (_step == 0)
			{
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 1)
			{
				mGamma.SetActive(false);
				mOKBtn.SetActive(false);
				mHand.gameObject.SetActive(true);
				// Starts the hand at y -800, the low end of the path DragHandAni moves between
				// -800 and -720.
				mHand.localPosition = new Vector3(450f, -800f, 0f);
				StartCoroutine(DragHandAni(0));
			}
			else if (_step == 2)
			{
				mGamma.SetActive(false);
				mOKBtn.SetActive(true);
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 3)
			{
				mGamma.SetActive(false);
				mOKBtn.SetActive(true);
				mHand.gameObject.SetActive(false);
			}
		}
		else if (_state == eSTATE.FRUIT)
		{
			mReadyBtn.SetActive(false);

			SystemLanguage curSys = AppGameData.mSystemLanguage;
			Util.Log("Tutorial Show syslang = " + curSys.ToString());
			
			if(curSys == SystemLanguage.Spanish)
			{
				_txt = STR_TEXT_FRUIT_ES[_step];
			}
			else if(curSys == SystemLanguage.Korean)
			{
				_txt = STR_TEXT_FRUIT_KO[_step];
			}
			else
			{
				_txt = STR_TEXT_FRUIT_EN[_step];
			}

			if (_step == 0)
			{
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 1)
			{
				mOKBtn.SetActive(false);
				mInfoGroup.SetActive(false);
				mReadyBtn.SetActive(true);
				// The hand needs no activation here because Clear already enabled it.
				mHand.localPosition = new Vector3(355f, -935f, 0f);
				StartCoroutine(TapHandAni(-935f, -985f, 2f));
			}
			else if (_step == 2)
			{
				mUpgradeBtn.SetActive(true);
				mOKBtn.SetActive(false);
				mHand.gameObject.SetActive(true);
				mHand.localPosition = new Vector3(500f, -690f, 0f);
				StartCoroutine(TapHandAni(-690f, -740f, 2f));
			}
			else if (_step == 3)
			{
				mGamma.SetActive(true);
				mInfoGroup.SetActive(false);
				mOKBtn.SetActive(false);
				mStartBtn.SetActive(true);
				mHand.localPosition = new Vector3(355f, -935f, 0f);
				StartCoroutine(TapHandAni(-935f, -985f, 2f));
			}
		}
		else if (_state == eSTATE.WEAPON)
		{
			mReadyBtn.SetActive(false);

			SystemLanguage curSys = AppGameData.mSystemLanguage;
			Util.Log("Tutorial Show syslang = " + curSys.ToString());
			
			if(curSys == SystemLanguage.Spanish)
			{
				_txt = STR_TEXT_WEAPON_ES[_step];
			}
			else if(curSys == SystemLanguage.Korean)
			{
				_txt = STR_TEXT_WEAPON_KO[_step];
			}
			else
			{
				_txt = STR_TEXT_WEAPON_EN[_step];
			}

			if (_step == 0)
			{
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 1)
			{
				mOKBtn.SetActive(false);
				mInfoGroup.SetActive(false);
				mReadyBtn.SetActive(true);
				mHand.localPosition = new Vector3(355f, -935f, 0f);
				StartCoroutine(TapHandAni(-935f, -985f, 2f));
			}
			else if (_step == 2)
			{
				mInfoGroup.SetActive(false);
				mWeaponShopBtn.SetActive(true);
				mOKBtn.SetActive(false);
				mHand.gameObject.SetActive(true);
				mHand.localPosition = new Vector3(206f, -690f, 0f);
				StartCoroutine(TapHandAni(-690f, -740f, 2f));
			}
			else if (_step == 3)
			{
				mOKBtn.SetActive(true);
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 4)
			{
				mInfoGroup.SetActive(false);
				mOKBtn.SetActive(false);
				mRandomBtn.SetActive(true);
				mHand.gameObject.SetActive(true);
				mHand.localPosition = new Vector3(197f, -900f, 0f);
				StartCoroutine(TapHandAni(-900f, -950f, 2f));
			}
			else if (_step == 5)
			{
				mOKBtn.SetActive(false);
				mEquipBtn.SetActive(true);
				mHand.gameObject.SetActive(true);
				mHand.localPosition = new Vector3(170f, -275f, 0f);
				StartCoroutine(TapHandAni(-275f, -325f, 2f));
			}
			else if (_step == 6)
			{
				mGamma.SetActive(false);
				mOKBtn.SetActive(false);
				mInfoGroup.SetActive(false);
				mHand.gameObject.SetActive(true);
				mHand.localPosition = new Vector3(150f, -330f, 0f);
				StartCoroutine(TapHandAni(-330f, -380f, 2f));
			}
			else if (_step == 7)
			{
				mHand.gameObject.SetActive(false);
			}
			else if (_step == 8)
			{
				mHand.gameObject.SetActive(true);
				mHand.Rotate(Vector3.back, 145f);
				mHand.localPosition = new Vector3(45f, -215f, 0f);
				// A 1-unit offset over a 15-unit range makes each tap of the rotated hand last 15
				// frames.
				StartCoroutine(TapHandAni(-215f, -230f, 1f));
			}
			else if (_step == 9)
			{
				mHand.gameObject.SetActive(false);
			}
		}

		mUILabel.text = _txt;
	}

	public void Hide()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
		// Once destroyed, the next Instance access loads a new copy; CURR_STATE and CURR_STEP keep
		// their last values.
		Destroy(gameObject);
	}

	/// <summary>
	/// Phase is _state modulo 4: in 0 the hand rises 2 units per frame until y is -720, 1 and 3
	/// wait 0.5 seconds, and 2 lowers it back to -800. From -800 the rise takes 40 frames. Each
	/// pass starts a fresh coroutine with the new phase, so only StopAllCoroutines ends the loop.
	/// </summary>
	IEnumerator DragHandAni(int _state)
	{
		yield return new WaitForEndOfFrame();

		if (_state % 4 == 0)
		{
			mHand.localPosition += Vector3.up * 2f;
			if (mHand.localPosition.y >= -720f)
			{
				mHand.localPosition = new Vector3(mHand.localPosition.x, -720, mHand.localPosition.z);
				_state++;
			}
		}
		else if (_state % 4 == 2)
		{
			mHand.localPosition += Vector3.down * 2f;
			if (mHand.localPosition.y <= -800f)
			{
				mHand.localPosition = new Vector3(mHand.localPosition.x, -800, mHand.localPosition.z);
				_state++;
			}
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			_state++;
		}

		StartCoroutine(DragHandAni(_state));
	}

	/// <summary>
	/// Lowers the hand _offset units per frame from _sy; once y is at or below _ey it waits one
	/// more frame and snaps back to _sy. From -690 to -740 at 2 units one tap takes 25 frames. It
	/// restarts itself until coroutines are stopped.
	/// </summary>
	IEnumerator TapHandAni(float _sy, float _ey, float _offset = 2f)
	{
		yield return new WaitForEndOfFrame();

		mHand.localPosition += Vector3.down * _offset;
		if (mHand.localPosition.y <= _ey)
		{
			yield return new WaitForEndOfFrame();
			mHand.localPosition = new Vector3(mHand.localPosition.x, _sy, mHand.localPosition.z); ;
		}

		StartCoroutine(TapHandAni(_sy, _ey, _offset));
	}

	public void HideHand()
	{
		StopAllCoroutines();
		mHand.gameObject.SetActive(false);
	}

	/// <summary>
	/// In CONTROL, steps 0 and 3 return control through the callback, step 2 moves to step 3 and
	/// other steps do nothing. In FRUIT and WEAPON every step calls the callback, and other states
	/// are ignored.
	/// </summary>
	void ClickOK()
	{
		if (CURR_STATE == eSTATE.CONTROL)
		{
			if (CURR_STEP == 0)
			{
				if (mCallback != null)
				{
					mCallback();
				}
			}
			else if (CURR_STEP == 2)
			{
				// Passes mCallback back in because Show overwrites it.
				Show(CURR_STATE, 3, mCallback);
			}
			else if (CURR_STEP == 3)
			{
				if (mCallback != null)
				{
					mCallback();
				}
			}
		}
		else if (CURR_STATE == eSTATE.FRUIT)
		{
			if (mCallback != null)
			{
				mCallback();
			}
		}
		else if (CURR_STATE == eSTATE.WEAPON)
		{
			if (mCallback != null)
			{
				mCallback();
			}
		}
	}
}
