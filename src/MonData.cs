/*
 * Monster stats record with a static cursor that cycles through AppGameData.ENEMY_INFO.
 */
using UnityEngine;

public class MonData {
	public int No;
	public string Name;
	public int Hp;
	public int Score;
	private static MonData curMon = null;
	private static int curIndex;

	public MonData( int no, string name, int hp, int score ){
		No = no;
		Name = name;
		Hp = hp;
		Score = score;
	}

	public static void Reset()
	{
		curMon = null;
	}

	public static MonData Next()
	{
		// Always reads entry 0 first, so an empty array throws.
		InfoEnemy monInfo = AppGameData.ENEMY_INFO[0];
		if (curMon == null)
		{
			curIndex = 0;
			curMon = new MonData(curIndex + 1, monInfo.name, monInfo.hp, monInfo.score);
			return curMon;
		}
		// After Reset, calls return entries 0, 1, 2, 0… With three entries, No runs 1, 2, 3, 1.
		curIndex++;
		if (curIndex >= AppGameData.ENEMY_INFO.Length)
		{
			curIndex = 0;
		}
		monInfo = AppGameData.ENEMY_INFO[curIndex];
		curMon = new MonData(curIndex + 1, monInfo.name, monInfo.hp, monInfo.score);
		return curMon;
	}
}
