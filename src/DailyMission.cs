/*
 * Fills this object's UILabel once, on wake-up, with today's mission text in Spanish, Korean or,
 * for any other language, English. A cleared mission shows a fixed completion phrase. Otherwise
 * the mission id picks a progress template, and progress is shown against the mission's criteria.
 */
using UnityEngine;

public class DailyMission : MonoBehaviour {
	/// <summary>
	/// Each array holds one template per mission kind, in the same order across languages. {0} is
	/// the progress and {1} the target.
	/// </summary>
	readonly static string[] STR_EXPLAIN_KR = { "공룡을 무찔러라. ({0} / {1})", "누적 점수 ({0} / {1})", "누적 게임 수 ({0} / {1})" };
	readonly static string[] STR_EXPLAIN_EN = { "Beat ({0} / {1}) Dinos!", "Achieve ({0:#,#0} / {1:#,#}) accumulative points!", "Play ({0} / {1}) times!" };
	readonly static string[] STR_EXPLAIN_SP = { "Vencer ({0} / {1}) dinos!", "¡Logra ({0:#,#0} / {1:#,#}) puntos acumulativos!", "({0} / {1}) ¡Tiempos de juego!" };

	void Awake () {
		UILabel label = GetComponent<UILabel>();
		if(label != null) {
			InfoTodayMission todayMission = AppGameData.TODAY_MISSION;

			if(todayMission.is_clear) {
				if(AppGameData.mSystemLanguage == SystemLanguage.Spanish)
					label.text = "terminación";
				else if(AppGameData.mSystemLanguage == SystemLanguage.Korean)
					label.text = "미션 완료";
				else
					label.text = "completion";
			}
			else {
				// Mission ids are 1-based numeric strings, so "2" selects index 1, the
				// accumulated-points template. A non-numeric id makes int.Parse throw, and an id
				// above 3 indexes past the arrays.
				int idx = int.Parse(todayMission.id) - 1;

				int count = todayMission.count;
				// Progress is capped at the target, so 1500 of 1000 points shows as "(1,000 /
				// 1,000)" in English.
				if(count > todayMission.criteria) {
					count = todayMission.criteria;
				}
				
				Util.Log("DailyMission Awake syslang = " + AppGameData.mSystemLanguage.ToString());
				if(AppGameData.mSystemLanguage == SystemLanguage.Spanish)
					label.text = string.Format(STR_EXPLAIN_SP[idx], count, todayMission.criteria);
				else if(AppGameData.mSystemLanguage == SystemLanguage.Korean)
					label.text = string.Format(STR_EXPLAIN_KR[idx], count, todayMission.criteria);
				else
					label.text = string.Format(STR_EXPLAIN_EN[idx], count, todayMission.criteria);
			}
		}
	}
}
