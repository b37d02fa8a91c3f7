/*
 * Keeps a chain of monsters fed from MonData and tracks the current one in a static field. Init
 * turns the scene's first child into the first monster. After that, CreateMonster builds each new
 * one from a prefab. A special weapon's damage goes through SettingPins. That spreads the damage
 * over as many monsters as it covers, lines them up one at a time and then tells the weapon to
 * attack. MonsterDead adds each kill's score to the GUI total and records the running total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterManager : MonoBehaviour {

	public StoneManager stoneManager;
	public static Monster CurrentMonster = null;
	public static Vector3 monPosition = new Vector3(110, 288, 0);
	private GameObject pfMonster;
	private int deathCount;
	private UserData userData;

	private List<Monster> monList;
	private List<int> dmgList;

	private readonly Vector3 monCreatePosition = new Vector3(110, 288, 0);

	//보낼 몬스터 점수리스트
	public List<int> mScoreList;

	//공격스킬 공격력,수
	private SpecialWeapon spWeapon;

	//SharedInstance
	private static MonsterManager _instance = null;
	public static MonsterManager GetInstance(){
		return _instance;
	}

	/// <summary>
	/// Update is switched off at once because all the work runs through calls and coroutines.
	/// </summary>
	void Start(){
		_instance = this;
		enabled = false;

		mScoreList = new List<int> ();
	}

	/// <summary>
	/// The prefab is only loaded at the end of this method, so CreateMonster needs Init to have run
	/// first.
	/// </summary>
	public void Init(){
		deathCount = 0;
		MonData.Reset();
		MonData data = MonData.Next();
		CurrentMonster = transform.GetChild(0).GetComponent<Monster>();
		CurrentMonster.SetData(data);
		CurrentMonster.Apear();
		pfMonster = Resources.Load("Prefabs/Game/Monster") as GameObject;
	}

	private void MonsterDead(Monster mon){
		MonData data = mon.GetData();
		GUIManager.GetInstance().Score += data.Score;
		// Stores the running total after each kill, not the points for that kill.
		mScoreList.Add(GUIManager.GetInstance().Score);
		deathCount++;

		// Only the death of the current monster starts a new one, so pinned monsters that die do
		// not spawn extra ones.
		if(CurrentMonster == mon){
			SpawnMonster();
		}
	}

	private void SpawnMonster(){
		CurrentMonster = CreateMonster();
		CurrentMonster.Apear();
	}

	private Monster CreateMonster(){
		MonData data = MonData.Next();
		// A null result means MonData has no more entries.
		if(data == null)
			return null;
		Transform tr = Instantiate( pfMonster ).transform;
		tr.parent = this.transform;
		tr.localScale = Vector3.one;
		tr.localPosition = monCreatePosition;
		Monster mon = tr.GetComponent<Monster>();
		mon.SetData(data);

		return mon;
	}

	public void SettingPins(SpecialWeapon weapon){
		spWeapon = weapon;
		StartCoroutine(_settingsPins(weapon.Damage));
	}

	/// <summary>
	/// Example: damage 150 against a monster with 100 Hp sets its Hp to -1 and leaves 50. The next
	/// monster has 80 Hp, drops to 30 and leaves -30, so the loop breaks and that monster becomes
	/// current. If the damage hits zero exactly, the loop ends without breaking and runs
	/// CreateMonster once more. That new monster becomes current but is not pinned.
	/// </summary>
	private IEnumerator _settingsPins (int damage){
		Monster mon = CurrentMonster == null ? CreateMonster() : CurrentMonster;
		Vector3 position = monPosition;
		monList = new List<Monster>();
		dmgList = new List<int>();

		int hp = 0;
		while(damage > 0){
			monList.Add(mon);
			hp = mon.Hp;
			if(hp <= damage)
				mon.Hp = -1;
			else
				mon.Hp -= damage;
			damage -= hp;

			if(damage < 0)
				break;
			mon = CreateMonster();
		}
		CurrentMonster = mon;
		// Pinned monsters are placed half a second apart, each 10 units to the right of the one
		// before it.
		for( int i = 0 ; i < monList.Count ; i++ ){
			mon = monList[ i ];
			mon.PinMode();
			mon.transform.localPosition = position;
			yield return new WaitForSeconds(0.5f);
			position.x += 10;
		}

		// The weapon is only told to attack a second after the last monster has been placed.
		yield return new WaitForSeconds(1);
		spWeapon.Attack();
	}

	//노멀모드 변환
	public void NormalMode(){
		if(CurrentMonster != null)
			CurrentMonster.ModeChange(true);
	}

	public int GetDeathCount(){
		return deathCount;
	}
}
