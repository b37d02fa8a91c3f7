using UnityEngine;
using System.Text;


/// <summary>
/// Holds one checked flag per booster type, indexed by eTYPE; ALL means every boost bought as one
/// bundle.
/// </summary>
public class Booster {
	// 부스터 타입
	public enum eTYPE{ 
		WITH_A_FRIEND, START_FEVER, MULTIPLE_BOOST, DOUBLE_BOMBS,
		/// <summary>
		/// MAX is only the count used to size mIsCheck; ALL sits before it and takes its own slot,
		/// so there are eight flags.
		/// </summary>
		TIME_BOOST, FINAL_ATTACK, EASY_COMBO, ALL, MAX 
	};

	// 옵션 설명
	static readonly string[,] STR_EXPLAIN = { 
		// KOR
		{ "친구로부터 무기를 빌려요", "피버타임으로 게임을 시작해요", "x3 블럭이 놓여집니다", "폭탄이 두개 놓여집니다",
			"플레이 시간이 5초 추가됩니다", "게임이 종료 된 후 영웅이 마지막 공격을 합니다", "콤보 연결이 쉬워집니다", "모든 부스트를 할인 된 가격에 이용합니다" },
		// ENG
		{ "Borrow Weapon from Friend", "Start with Fever Time", "X3 block will be planted.", "2 bombs will be planted.", 
			"Extend playing time by 5 seconds.", "At the end of the game, the HERO’s final attack", "Easily link combos.", "All boost items are available at a discounted price." },
		// ESP
		{ "Pedir prestada arma a amigo", "Iniciar con tiempo de fiebre", "Se plantará bloque X3.", "Se plantarán 2 bombas.",
			"Extender tiempo de juego en 5 segundos.", "Al final del juego, el ataque final del HÉROE", "Enlazar combos con facilidad.", "Todos los artículos de refuerzo están disponibles a un precio con descuento." }
	};

	// 옵션 타이틀 이미지 이름
	static readonly string[,] STR_TITLE = {
		// ENG
		{ "sign_boost_1", "sign_boost_2", "sign_boost_3", "sign_boost_4",
			"sign_boost_5", "sign_boost_6", "sign_boost_7", "sign_boost_8" },
		// ESP
		{ "sign_boost_1_es", "sign_boost_2_es", "sign_boost_3_es", "sign_boost_4_es",
			"sign_boost_5_es", "sign_boost_6_es", "sign_boost_7_es", "sign_boost_8_es" }
	};

	public bool[] mIsCheck;		// 체크 상태

	//----------------------------------------------------------------
	public Booster ( bool _allVal = false ) {
		// One slot per eTYPE value below MAX, so every index cast from eTYPE except MAX is valid.
		mIsCheck = new bool[(int)eTYPE.MAX];
		Clear ( _allVal );
	}

	/// <summary>
	/// 옵션 설정
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_val">If set to <c>true</c> value.</param>
	public void SetOption ( eTYPE _type, bool _val ) {
		mIsCheck[(int)_type] = _val;
	}

	/// <summary>
	/// 옵션 값 가져오기
	/// </summary>
	/// <returns><c>true</c>, if option was gotten, <c>false</c> otherwise.</returns>
	/// <param name="_type">Type.</param>
	public bool GetOption ( eTYPE _type ) {
		return mIsCheck[(int)_type];
	}

	/// <summary>
	/// 초기화
	/// </summary>
	/// <param name="_allVal">If set to <c>true</c> all value.</param>
	public void Clear ( bool _allVal ) {
		for ( int i = 0, imax = (int)eTYPE.MAX; i < imax; i++ ) {
			mIsCheck[i] = _allVal;
		}
	}

	/// <summary>
	/// 옵션 설명
	/// </summary>
	/// <returns>The explain.</returns>
	/// <param name="_type">Type.</param>
	public static string GetExplain ( eTYPE _type ) {
		// Rows of STR_EXPLAIN are Korean 0, English 1, Spanish 2; any other system language falls
		// back to English.
		int langType = 0;
		SystemLanguage syslang = AppGameData.mSystemLanguage;
		Util.Log ( "Booster GetExplain syslang = " + syslang.ToString() );

		if ( syslang == SystemLanguage.Spanish ) {
			langType = 2;
		} else if ( syslang == SystemLanguage.Korean ) {
			langType = 0;
		} else {
			langType = 1;
		}
		return STR_EXPLAIN[langType,(int)_type];
	}

	/// <summary>
	/// 타이틀 이미지 이름 가져오기
	/// </summary>
	/// <returns>The title.</returns>
	/// <param name="_type">Type.</param>
	public static string GetTitle ( eTYPE _type ) {
		// STR_TITLE has only two rows, English 0 and Spanish 1, so Korean and every other language
		// use the English image names.
		int langType = 0;
		SystemLanguage syslang = AppGameData.mSystemLanguage;
		Util.Log ( "Booster GetExplain syslang = " + syslang.ToString() );

		if ( syslang == SystemLanguage.Spanish ) {
			langType = 1;
		} else if ( syslang == SystemLanguage.Korean ) {
			langType = 0;
		} else {
			langType = 0;
		}
		return STR_TITLE[langType,(int)_type];
	}

	/// <summary>
	/// 체크된 모든 옵션 비용 돌려주기
	/// NOTE : 구매 가능한지 체크하기위한 token 비용
	/// </summary>
	/// <returns>The cost.</returns>
	public int GetCost ( ) {

		int cost = 0;
		InfoBoostCost _info = AppGameData.BOOST_COST;

		// ALL wins over the separate flags, so the other checked options add nothing while it is
		// set.
		if ( GetOption ( eTYPE.ALL ) ) {
			return GetCostAllBooster ();
		} else {
			if ( GetOption ( eTYPE.WITH_A_FRIEND ) && AppGameData.mInfoUser.with_a_friend <= 0 ) {
				cost += _info.with_a_friend;
			}
			if ( GetOption ( eTYPE.START_FEVER ) && AppGameData.mInfoUser.start_fever <= 0 ) {
				cost += _info.start_fever;
			}
			if ( GetOption ( eTYPE.MULTIPLE_BOOST ) && AppGameData.mInfoUser.multiple_boost <= 0 ) {
				cost += _info.multiple_boost;
			}
			if ( GetOption ( eTYPE.DOUBLE_BOMBS ) && AppGameData.mInfoUser.double_bombs <= 0 ) {
				cost += _info.double_bombs;
			}
			if ( GetOption ( eTYPE.TIME_BOOST ) && AppGameData.mInfoUser.time_boost <= 0 ) {
				cost += _info.time_boost;
			}
			if ( GetOption ( eTYPE.FINAL_ATTACK ) && AppGameData.mInfoUser.final_attack <= 0 ) {
				cost += _info.final_attack;
			}
			if ( GetOption ( eTYPE.EASY_COMBO ) && AppGameData.mInfoUser.easy_combo <= 0 ) {
				cost += _info.easy_combo;
			}
			return cost;
		}
	}

	/// <summary>
	/// 속성값의 비용 돌려주기
	/// </summary>
	/// <returns>The cost.</returns>
	/// <param name="_type">Type.</param>
	public static int GetCost ( eTYPE _type ) {
		InfoBoostCost _info = AppGameData.BOOST_COST;
		if ( _type == eTYPE.WITH_A_FRIEND ) {
			return _info.with_a_friend;
		} else if ( _type == eTYPE.START_FEVER ) {
			return _info.start_fever;
		} else if ( _type == eTYPE.MULTIPLE_BOOST ) {
			return _info.multiple_boost;
		} else if ( _type == eTYPE.DOUBLE_BOMBS ) {
			return _info.double_bombs;
		} else if ( _type == eTYPE.TIME_BOOST ) {
			return _info.time_boost;
		} else if ( _type == eTYPE.FINAL_ATTACK ) {
			return _info.final_attack;
		} else if ( _type == eTYPE.EASY_COMBO ) {
			return _info.easy_combo;
		} else {
			return _info.all;
		}
	}

	/// <summary>
	/// 속성값의 아이템 소지 개수 돌려주기
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="_type">Type.</param>
	public static int GetCount ( eTYPE _type ) {
		InfoUser _info = AppGameData.mInfoUser;
		if ( _type == eTYPE.WITH_A_FRIEND ) {
			return _info.with_a_friend;
		} else if ( _type == eTYPE.START_FEVER ) {
			return _info.start_fever;
		} else if ( _type == eTYPE.MULTIPLE_BOOST ) {
			return _info.multiple_boost;
		} else if ( _type == eTYPE.DOUBLE_BOMBS ) {
			return _info.double_bombs;
		} else if ( _type == eTYPE.TIME_BOOST ) {
			return _info.time_boost;
		} else if ( _type == eTYPE.FINAL_ATTACK ) {
			return _info.final_attack;
		} else if ( _type == eTYPE.EASY_COMBO ) {
			return _info.easy_combo;
		} else {
			return _info.all_boost;
		}
	}
	/// <summary>
	/// ALL속성의 비용 돌려주기
	/// </summary>
	/// <returns>The cost all booster.</returns>
	public static int GetCostAllBooster ( ) {
		if(AppGameData.mInfoUser.all_boost <= 0){
			//ALLの価格
			return AppGameData.BOOST_COST.all;
		}else{
			//それぞれのブーストは無料扱い
			return 0;
		}
	}
	/// <summary>
	/// 초기화
	/// NOTE : PlayerPrefs 에서 불러옴
	/// </summary>
	public static void Init ( ) {
		string spref = PlayerPrefs.GetString ( "BOOSTER", string.Empty );
		Booster _chk = new Booster ( false );
		if ( string.IsNullOrEmpty ( spref ) ) {
			// 없을 경우 새로 만듬
			PlayerPrefs.SetString ( "BOOSTER", _chk.ToStr() );
		} else {
			// 있을 경우, , 로 split 하여 처리 함
			string[] strs = spref.Split(',');
			bool bbVal = false;
			// Stored values map to eTYPE by position, so the enum order must not change; more
			// values than flags would index past the array.
			for ( int i = 0; i < strs.Length; i++ ) {
				if( bool.TryParse(strs[i].ToString(), out bbVal) ) {
					_chk.SetOption ( (Booster.eTYPE)i, bbVal );
				} else {
					// One unreadable value drops the whole saved set rather than keeping part of
					// it, and rewrites the stored string.
					_chk.Clear ( false );
					PlayerPrefs.SetString ( "BOOSTER", _chk.ToStr() );
					break;
				}
			}
		}
		UserData.SetData ( "BOOSTER", _chk );

		// Game Friends 가 없을 경우, with_a_friend 는 무조건 false 해줌
		if ( UserData.GAME_FRIENDS.Count <= 0 ) {
			// WITH_A_FRIEND can't be used with no game friends, and ALL includes it, so both are
			// turned off.
			_chk.SetOption ( eTYPE.WITH_A_FRIEND, false );
			//NOTE : ALL 항목도 빼야 한다
			_chk.SetOption ( eTYPE.ALL, false );
			UserData.SetData ( "BOOSTER", _chk );
			PlayerPrefs.SetString ( "BOOSTER", _chk.ToStr() );
		}

		// 머니 부족하면 초기화 해버림
		int _cost = _chk.GetCost();
		if ( UserData.meat < _cost ) {
			_chk.Clear ( false );
			UserData.SetData ( "BOOSTER", _chk );
			PlayerPrefs.SetString ( "BOOSTER", _chk.ToStr() );
		}

		_chk = null;
	}

	/// <summary>
	/// PlayerPrefs 에 넣기 위해 string 형식으로 만들어 줌
	/// </summary>
	/// <returns>The string.</returns>
	public string ToStr ( ) {
		string _str = string.Empty+mIsCheck[0];
		for ( int i = 1; i < mIsCheck.Length; i++ ) {
			_str += ( "," + mIsCheck[i] );
		}
		return _str;
	}
}
