/*
 * Game result panel. Pop copies the stage numbers from AppGameData.mInfoGameResult into
 * properties, and UpdateScore then counts the total and best scores up from zero, one frame at a
 * time. Each property writes both its field and its label. TotalScore also raises BestScore when
 * it passes it.
 */
using UnityEngine;
using System.Collections;

public class ResultWindow : MonoBehaviour
{
	public GameObject	mBestIcon	= null;
	public NewScorePopup	newScorePopup;

	public UILabel		lTotalScore;
	public UILabel		lBestScore;
	public UILabel		lGameScore;
	public UILabel		lLevelBonus;
	public UISlider		lDailyMission;
	public UILabel		lGetExp;
	public UILabel		lGetMeat;
	public UILabel		lMonBonus;
	public UILabel		lComboNum;
	
	int		totalScore;
	int		bestScore;
	int		gameScore;
	int		levelBonus;
	int		monBonus;
	int		gem;
	int		meat;
	int		getExp;
	int		getMeat;

	public int TotalScore {
		get { return totalScore; }
		set {
			totalScore = value;
			lTotalScore.text = ScoreToString( value );
			if( totalScore > BestScore )
				BestScore = totalScore;
		}
	}
	public int BestScore {
		get { return bestScore; }
		set {
			// Lower values are ignored, so during the count-up bestScore only rises.
			if( value < bestScore ) return;
			bestScore = value;
			lBestScore.text = ScoreToString( value );
		}
	}
	public int GameScore {
		get { return gameScore; }
		set {
			gameScore = value;
			lGameScore.text = ScoreToString( value );
		}
	}
	public int LevelBonus {
		get { return levelBonus; }
		set {
			levelBonus = value;
			lLevelBonus.text = ScoreToString( value );
		}
	}
	public int GetExp {
		get { return getExp; }
		set {
			getExp = value;
			lGetExp.text = ScoreToString( value );
		}
	}
	public int GetMeat {
		get { return getMeat; }
		set {
			getMeat = value;
			lGetMeat.text = ScoreToString( value );
		}
	}	

	public void Pop()
	{
		InfoGameResult _info = AppGameData.mInfoGameResult;
		GameScore = _info.stage_score;
		LevelBonus = _info.stage_bonus_score;
		lMonBonus.text = UserData.death_mon.ToString();
		lComboNum.text = UserData.combo_num.ToString();
		GetExp = _info.stage_exp;
		GetMeat = _info.stage_coin;

		this.gameObject.SetActive( true );

		// total 점수 0부터 숫자 올라가게
		int stage_total_score = _info.stage_total_score;
		// Not a new best: the total counts up to the stage total and the best counts up to the
		// stored best.
		if( stage_total_score < _info.best_score ) {
			mBestIcon.SetActive( false );
			Vector3 pp = lTotalScore.transform.localPosition;
			pp.x = 320f;
			lTotalScore.transform.localPosition = pp;
			StartCoroutine( UpdateScore( 0, stage_total_score, _info.best_score, _info.best_score ) );
		}
		else {
			// New best: the popup is shown and the best counts up to stage_score, while the
			// TotalScore setter raises it further as the total passes it.
			mBestIcon.SetActive( true );
			newScorePopup.Pop( stage_total_score );
			StartCoroutine( UpdateScore( 0, stage_total_score, 0, _info.stage_score ) );
		}
	}

	IEnumerator UpdateScore( int _score, int _mscore, int _best, int _mbest )
	{
		yield return new WaitForEndOfFrame();
		TotalScore = (_score < _mscore) ? _score : _mscore;
		BestScore = (_best < _mbest) ? _best : _mbest;
		if( _score >= _mscore && _best >= _mbest ) yield break;

		// Each step adds a thirtieth of the target, at least 1, so a count takes about 30 frames.
		// For example, a target of 4500 climbs by 150 per frame, and the mins above clamp the last
		// step. Both counters keep stepping until both have reached their targets.
		int soff = _mscore / 30;
		if( soff < 1 ) soff = 1;
		int boff = _mbest / 30;
		if( boff < 1 ) boff = 1;

		StartCoroutine( UpdateScore( _score + soff, _mscore, _best + boff, _mbest ) );
	}

	string ScoreToString( int scoreNum )
	{
		// The "#,##0" format prints zero as "0".
		return string.Format("{0:#,##0}", scoreNum);
	}
}
