/*
 * Plain data holders: one weapon's number, level and damage, and a player's equipped special
 * weapons built from InfoEquipWeapon entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameData {
	public class WeaponData {
		public int No;		// 무기 번호
		public int Level;	// 무기 Lv
		public int Damage;	// 공격력

		public WeaponData () {}

		public WeaponData ( int no, int level, int damage ) {
			No = no;
			Level = level;
			Damage = damage;
		}
	}

	public class EquipSpWeaponData {
		public int SlotCnt;		// 장착 슬롯 개수; 3개까지.
		public Dictionary<int, WeaponData> Weapons = new Dictionary<int, WeaponData>();

		public EquipSpWeaponData () {}

		// 생성자
		public EquipSpWeaponData ( InfoEquipWeapon[] _data ) {
			// Null input leaves SlotCnt at 0 and the dictionary empty.
			if ( _data == null ) return;
			SlotCnt = _data.Length;
			// 장착하고 있는 무기 정보 저장함
			for ( int i = 0; i < SlotCnt; i++ ) {
				WeaponData _wp = new WeaponData ();
				// Throws if weapon_id is not numeric. Damage comes from GetPow with the zero-based
				// index No - 1, and dictionary keys are one-based slot numbers, so the first entry
				// is stored under key 1.
				_wp.No = int.Parse ( _data[i].weapon_id );
				_wp.Level = _data[i].weapon_count;
				_wp.Damage = InfoWeaponData.GetPow ( (_wp.No-1), _wp.Level );
				Weapons.Add ( (i+1), _wp );
			}

		}
		// 발사에 사용된 무기
		public WeaponData GetWeaponData ( int index ) {
			// Returns null for a slot not stored, such as index 0.
			if ( Weapons.ContainsKey ( index ) ) {
				return Weapons[index];
			} else {
				return null;
			}
		}
	}
}
