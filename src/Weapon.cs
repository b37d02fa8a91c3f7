/*
 * Spins a weapon sprite and, once Attack is called, flies it in a straight line toward a fixed
 * target with rising speed, destroying it after it climbs past y = 500. The sprite name comes from
 * a static set by SetSpriteName, so it must be set before Start and is shared by every later
 * instance; AttackEnd marks the weapon used and destroys it.
 */
using System;
using UnityEngine;

public class Weapon : MonoBehaviour
{
	private enum STATE
	{
		Wait,
		GoMonster,
		Throw
	}

	private const float first_speed = 200f;

	private const float acc_speed = 1000f;

	private Weapon.STATE state;

	public UISprite sprite;

	private Vector3 startPosition;

	private Vector3 distanceVec;

	private float timeCheck;

	public static int damage;

	private bool isUse;

	private Vector3 rotationVec = Vector3.forward * -720f;

	private static readonly Vector3 targetPosition = new Vector3(116f, 490f, 0f);

	private static string spriteName = null;

	public static void SetSpriteName(string name)
	{
		Weapon.spriteName = name;
	}

	private void Start()
	{
		this.sprite.spriteName = Weapon.spriteName;
		Rect inner = this.sprite.GetAtlasSprite().inner;
		// Scale is 0.6 of half the atlas sprite's inner size; an inner rect of 100 by 80 gives 30
		// by 24.
		Vector3 localScale = new Vector3(inner.width / 2f * 0.6f, inner.height / 2f * 0.6f, 1f);
		this.sprite.transform.localScale = localScale;
	}

	private void FixedUpdate()
	{
		// Rotation runs every physics step whatever the state, at 720 degrees a second, two full
		// turns about the z axis.
		base.transform.Rotate(this.rotationVec * Time.fixedDeltaTime);
		if (this.state != Weapon.STATE.GoMonster)
		{
			return;
		}
		this.timeCheck += Time.fixedDeltaTime;
		base.transform.localPosition = this.ComputePosition(this.timeCheck);
		// The target's y is 490, so the weapon keeps moving past it and is destroyed only once y
		// exceeds 500.
		if (base.transform.localPosition.y <= 500f)
		{
			return;
		}
		this.state = Weapon.STATE.Wait;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private Vector3 ComputePosition(float time)
	{
		// Distance along the unit direction is 200t + 500t², for a start speed of 200 and an
		// acceleration of 1000; at t = 0.5 it is 225 units.
		float d = first_speed * time + acc_speed / 2f * time * time;
		return this.startPosition + this.distanceVec * d;
	}

	private void Explosion()
	{
		GameObject prefab = Resources.Load("Particles/AttackExplosion") as GameObject;
		Transform tr = UnityEngine.Object.Instantiate(prefab).transform;
		tr.parent = base.transform.parent;
		tr.localPosition = base.transform.localPosition + Vector3.up * 20f;
		tr.localScale = new Vector3(168f, 168f, 1f);
	}

	public void AttackEnd()
	{
		this.isUse = true;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public bool IsUse()
	{
		return this.isUse;
	}

	public float GetValue(float a, float b, float c)
	{
		return (-b - Mathf.Sqrt(Mathf.Pow(b, 2f) - 4f * a * c)) / (2f * a);
	}

	private void Attack()
	{
		this.startPosition = base.transform.localPosition;
		// Only the normalized direction is kept; travel distance comes from ComputePosition, not
		// from how far away the target is.
		this.distanceVec = Weapon.targetPosition - this.startPosition;
		this.distanceVec.Normalize();
		this.timeCheck = 0f;
		this.state = Weapon.STATE.GoMonster;
	}
}
