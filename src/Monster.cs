using UnityEngine;

/// <summary>
/// A dinosaur of the round. A thrown fruit reaching it, a trigger contact that its TouchSensor
/// forwards to OnTouch, takes Weapon.damage off its Hp; a special weapon reaching it while it is
/// pinned with no Hp left kills it. A dying monster tells its MonsterManager and goes.
/// </summary>
public class Monster : MonoBehaviour
{
	public static bool isMute = false;

	MonData mData;
	bool mIsPin;
	bool mIsDead;

	public int Hp { get; set; }

	public void SetData(MonData _data)
	{
		mData = _data;
		Hp = _data.Hp;
	}

	public MonData GetData()
	{
		return mData;
	}

	public void Apear()
	{
		gameObject.SetActive(true);
		mIsPin = false;
	}

	/// <summary>
	/// Lined up for a special weapon, which then kills it if its Hp was already taken.
	/// </summary>
	public void PinMode()
	{
		mIsPin = true;
	}

	public void ModeChange(bool _isNormal)
	{
		mIsPin = !_isNormal;
	}

	public void SpecialAttackDeath()
	{
		Death();
	}

	void OnTouch(Collider2D _col)
	{
		if (mIsDead)
			return;

		Weapon fruit = _col.GetComponent<Weapon>();
		if (fruit != null)
		{
			if (fruit.IsUse())
				return;
			Hp -= Weapon.damage;
			fruit.AttackEnd();
			ShowDamage(Weapon.damage);
			if (Hp <= 0)
				Death();
		}
		else if (mIsPin && Hp <= 0 && _col.GetComponent<SpecialWeapon>() != null)
		{
			Death();
		}
	}

	void ShowDamage(int _damage)
	{
		AudioSource sound = GetComponent<AudioSource>();
		sound.mute = isMute;
		sound.Play();

		GameObject prefab = Resources.Load("Prefabs/Game/DamageEffect") as GameObject;
		Transform tr = Instantiate(prefab).transform;
		tr.parent = transform;
		tr.localScale = Vector3.one;
		tr.localPosition = Vector3.up * 100f;
		tr.GetComponent<DamageEffect>().Damage = _damage;
	}

	void Death()
	{
		if (mIsDead)
			return;
		mIsDead = true;

		transform.parent.SendMessage("MonsterDead", this);
		Destroy(gameObject);
	}
}
