/*
 * Fires a stretched streak sprite from one board cell toward another and destroys it on arrival,
 * calling an optional callback with the target cell. Shoot sets the sprite's length and angle from
 * the distance and direction. Update then speeds it along that fixed direction until it has
 * covered the distance minus the streak's length.
 */
using UnityEngine;

public class StoneMissile : MonoBehaviour {
	public delegate void Callback(Position position);

	public enum STATE{
		IDLE,
		SHOOT,
		END,
	}

	private const float first_speed = 500f;
	private const float accelation = 3000f;

	public UISprite sprite;
	
	private Callback callback;
	private STATE state;
	private Position targetPosition;
	private Vector3 startVec;
	private Vector3 target;
	private Vector3 moveVec;
	private float distance;
	
	public void SetPosition(Position position){
		Vector3 worldPosition = Stone.GetWorldPosition(position);
		transform.localPosition = worldPosition;
	}
	
	public void Shoot(Position position, Callback callback){
		startVec = transform.localPosition;
		targetPosition = position;
		target = Stone.GetWorldPosition(position);
		distance = Vector3.Distance(target, transform.localPosition);

		Vector3 spriteScale = sprite.transform.localScale;
		// The streak is about 0.68 of the distance long. For example, 220 units gives 150, which
		// leaves 70 units of travel.
		spriteScale.x = (distance / 2.2f) * 1.5f;
		sprite.transform.localScale = spriteScale;
		distance -= spriteScale.x;
		moveVec = (target - transform.localPosition).normalized * first_speed;

		Vector3 euler = transform.localEulerAngles;
		// Vector3.Angle has no sign, so the angle is negated for upward shots to give the right
		// rotation.
		euler.z = Vector3.Angle(Vector3.left, moveVec);
		
		if(moveVec.y >= 0)
			euler.z *= -1;
		sprite.transform.localEulerAngles = euler;
		
		this.callback = callback;
		state = STATE.SHOOT;
	}

	public static StoneMissile MakeMissile(Transform parent, Position start, Position end){
		GameObject prefab = Resources.Load( "Prefabs/Game/StoneMissile" ) as GameObject;
		Transform tr = Instantiate( prefab ).transform;
		tr.parent = parent;
		tr.localScale = Vector3.one;
		StoneMissile missile = tr.GetComponent<StoneMissile>();
		missile.SetPosition(start);
		// Missiles made here pass no callback.
		missile.Shoot(end, null);

		return missile;
	}

	void Update(){
		if(state != STATE.SHOOT)
			return;
		// Speed grows by 3000 every second along the starting direction.
		moveVec += moveVec.normalized * accelation * Time.deltaTime;
		transform.localPosition += moveVec * Time.deltaTime;

		float gap = Vector3.Distance(transform.localPosition, startVec);
		if(gap >= distance){
			state = STATE.END;
			// The callback runs after Destroy is queued, and the object is still usable until the
			// frame ends.
			Destroy(gameObject);
			if(callback != null)
				callback(targetPosition);
		}
	}
}
