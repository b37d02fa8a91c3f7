/*
 * Holds one friend's profile fields, plus a robot level and two long values, play_at and
 * remain_time, as settable properties.
 */
using UnityEngine;

public class InfoWeaponData
{
	/// <summary>
	/// GetPow treats any higher level as this one, so level 9 adds eight increments.
	/// </summary>
	public const int	MAX_LEVEL		= 9;

	static private readonly string[]	GRADE		= new string[] {"BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE", "BRONZE",
																	"SILVER", "SILVER", "SILVER", "SILVER", "SILVER", "SILVER",
																	"GOLD", "GOLD", "GOLD", "GOLD"};
	static private readonly string[]	NAME_KO		= new string[] {"나무칼", "새총",     "단검",     "부메랑",  "돌도끼",    "돌망치",  "청동검",  "곡괭이",   "활",     "지팡이",
																	"식칼",     "세이버",    "양날도끼",    "수리검",    "철퇴",    "클레이모어", "머스킷",  "전기톱",    "권총",    "수류탄"};
	static private readonly string[]	NAME_EN		= new string[] {"WOODEN SWORD", "CATAPULT", "DAGGER", "BOOMERANG", "STONE AXE", "MALLET", "VIKING SWORD", "PICKAX", "BOW", "MAGIC STAFF",
																	"B.KNIFE", "SABRE", "DOUBLE AXE", "SHURIKEN", "MACE", "CLAYMORE", "MUSKET", "CHAINSAW", "REVOLVER", "GRENADE"};
	static private readonly string[]	NAME_ES		= new string[] {"ESPADA DE MADERA", "CATAPULTA", "DAGA", "BOOMERANG", "HACHA DE PIEDRA", "MAZO", "ESPADA VIKINGA", "PICO", "ARCO", "PERSONAL MÁGICO",
																	"CUCHILLO DE COCINA", "SABLE", "HACHA DOBLE", "SHURIKEN", "MAZA", "ESPADA ESCOCESA", "MOSQUETE", "MOTOSIERRA", "REVÓLVER", "GRANADA"};

	static private readonly int[]		POWER		=	new int[] {300, 340, 386, 435, 515,	589, 660, 725, 834, 990,
																1680, 1736, 1792, 1853, 1880, 1924,
																2820, 2900, 2948, 2998};
	/// <summary>
	/// Each row belongs to one weapon index. Columns 0 to 3 are added once each, and column 4 is
	/// added again for every step after that.
	/// </summary>
	static private readonly int[,]		ADD_POWER	=	new int[,]	{{60, 		45, 		30, 		15, 		6}, 		// 0
																		{68, 		51, 		34, 		17, 		7}, 		{77, 	58, 	39, 	19, 	8}, 	{87, 	65, 	44, 	22, 	9}, 	{103,	77, 	52, 	26, 	10},
																		{118, 	88, 		59, 		29, 		12}, 		{132, 	99, 	66, 	33, 	13}, 	{145, 	109, 	73, 	36, 	15}, 	{167, 	125, 	83, 	42, 	17}, 	{198,	149, 	99, 	50, 	20},
																		{336, 	252, 		168, 		84, 		34},
																		{347, 	260, 		174, 		87, 		35}, 		{358, 	269, 	179, 	90, 	36}, 	{371, 	278, 	185, 	93, 	37}, 	{376, 	282, 	188, 	94, 	38},
																		{385, 	289, 		192, 		96, 		38}, 		{564, 	423, 	282, 	141, 	56}, 	{580, 	435, 	290, 	145, 	58}, 	{590, 	442, 	295, 	147, 	59}, 	{600, 	450, 	300, 	150, 	60}};

	static public string	GetGrade(int _idx)
	{
		// Valid indices are 0 to 19. Indices 0 to 9 are BRONZE, 10 to 15 SILVER and 16 to 19 GOLD.
		// Any other index throws IndexOutOfRangeException.
		return GRADE[_idx];
	}

	static public string	GetName(int _idx)
	{
		// Spanish and Korean pick their own tables, and any other language falls back to English.
		SystemLanguage	lang	= AppGameData.mSystemLanguage;

		Util.Log("InfoWeaponData GetName syslang = " + lang);

		if(lang == SystemLanguage.Spanish)
		{
			return NAME_ES[_idx];
		}
		else if(lang ==  SystemLanguage.Korean)
		{
		  return NAME_KO[_idx];
		}
		else
		{
		  return NAME_EN[_idx];
		}
	}

	static public	int		GetPow(int _idx, int _lv)
	{
		// Levels of 1 or below, including zero and negatives, return the base power unchanged.
		if(_lv <= 1)		return POWER[_idx];
		if(_lv >= MAX_LEVEL)	_lv = MAX_LEVEL;
		// After this, _lv is the number of increments to add: level L adds L-1.
		_lv--;

		int	pow	= POWER[_idx];

		for(int i=0; i<_lv; i++)
		{
			// For example, index 0 at level 9 is 300 + (60+45+30+15+6) + 6+6+6 = 474.
			if(i <= 4)		pow += ADD_POWER[_idx, i];
			else			pow += ADD_POWER[_idx, 4];
		}

		return pow;
	}
}
