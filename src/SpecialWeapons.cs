/*
 * Manages the player's queue of equipped special weapons. At start it reads the equipped slots
 * from UserData, hides unused tokens and lines up the rest. Ready takes the front weapon out of
 * two parallel lists, gives it its damage, level and image, and makes it current. UpdateLife
 * counts down the current weapon's life on matching symbols. At zero it hands the weapon to
 * MonsterManager, and the weapon's Ready message later brings up the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;

public class SpecialWeapons : MonoBehaviour {
	private List<WeaponData> weaponDataList = new List<WeaponData>();
	private List<SpecialWeapon> weaponList = new List<SpecialWeapon>();
	private SpecialWeapon curWeapon;

	public SpecialWeapon[] weapons;
	public MonsterManager monsterManager;

	public const int MAX_LIFE = 20;
	public const int TUTORIAL_LIFE = 6;	//튜토리얼 체력.

	/// <summary>
	/// The x position of each queue slot in local space. Slot 0 is the active spot.
	/// </summary>
	public readonly static int[] X_POSITION = new int[]{
		38, 84, 126, 168
	};

	//SharedInstance
	private static SpecialWeapons _instance;
	public static SpecialWeapons GetInstance(){
		return _instance;
	}
	
	void Start () {
		_instance = this;

		InitWeapon();
		Ready();
	}

	private void InitWeapon(){
		EquipSpWeaponData equipSpWeaponData = UserData.GetData("EquipSpWeaponData") as EquipSpWeaponData;
		if(equipSpWeaponData == null) {
			for(int i = 0; i < weapons.Length; i++) {
				weapons[i].gameObject.SetActive(false);
			}
			return;
		}
		for( int i = 0 ; i < weapons.Length ; i++ ){
			// Equipped slots are numbered from 1, so slot i of the array reads entry i + 1.
			WeaponData data = equipSpWeaponData.GetWeaponData( i + 1 );
			if( i >= equipSpWeaponData.SlotCnt || data == null ){
				weapons[ i ].gameObject.SetActive(false);
			}else{
				weapons[ i ].SetIndex( i );
				weaponDataList.Add( data );
				weaponList.Add( weapons[i] );
			}
		}
		
		// curWeapon stays null with nothing equipped, so UpdateLife and GetCurrWeaponLife do
		// nothing.
		if( weaponDataList.Count == 0 ){
			curWeapon = null;
		}else{
			curWeapon = weaponList[ 0 ];
		}
	}

	private void Attack () {
		monsterManager.SettingPins( curWeapon );
		// Clearing the current weapon stops further symbols from counting down a weapon that is
		// already attacking.
		curWeapon = null;
	}

	public void Ready(){
		if( weaponDataList.Count > 0 ){
			monsterManager.NormalMode();
			WeaponData data = weaponDataList[ 0 ];
			curWeapon = weaponList[ 0 ];
			curWeapon.Damage = data.Damage;
			curWeapon.Level = data.Level;
			curWeapon.WeaponNum = data.No;
			// Indexes are set before the front entry is removed. The current weapon takes slot 0
			// and the rest keep their places. They each move up one slot on the next Ready.
			for( int i = 0 ; i < weaponList.Count ; i++ ){
				weaponList[ i ].SetIndex(i);
			}
			// Both lists lose their front entry together, which keeps them parallel.
			weaponDataList.Remove( data );
			weaponList.Remove( curWeapon );
		}
	}

	public void UpdateLife(Stone.SYMBOL symbol){
		if(curWeapon == null || curWeapon.Symbol != symbol)
			return;
		curWeapon.Life--;
		if(curWeapon.Life <= 0)
			Attack();
	}

	public int GetCurrWeaponLife(){
		if(curWeapon != null){
			return curWeapon.Life;
		}
		return 0;
	}

	public void AddWeapon(WeaponData _data){
		// The current weapon has already left the lists but still fills slot 0, so one queued
		// weapon puts the new one at slot 2.
		int index = (weaponDataList.Count + 1);

		weapons[ index ].gameObject.SetActive(true);
		weapons[ index ].SetIndex( index );
		weaponDataList.Add( _data );
		weaponList.Add( weapons[ index ] );
	}
}
