/*
 * Flies a meat sprite from where it was placed toward a fixed point in the parent's space, then
 * destroys it. MakeMeat only builds and places the object, so MoveStart has to be called before
 * Update moves it. The speed starts at 600 and falls by 150 every second. The flight ends when the
 * sprite has travelled as far from its start as the target was.
 */
using UnityEngine;

public class MeatEffect : MonoBehaviour {

	private const float move_sec = 2f;
	private const float first_speed = 600f;
	private const float acceleration = -150;

	private readonly static Vector3 target = new Vector3(-277, 712, 0);

	private float timeCheck;
	private float distance;
	private Vector3 start;
	private Vector3 moveVec;
	private bool isMove;



	public void MoveStart(){
		start = transform.localPosition;
		// The direction is fixed here. Update only changes the length of this vector and never
		// turns it.
		moveVec = (target - transform.localPosition).normalized * first_speed;
		distance = Vector3.Distance( start, target );
		timeCheck = 0;

		isMove = true;
	}

	void Update(){
		if(!isMove)
			return;
		timeCheck += Time.deltaTime;
		// Adding a negative amount along the vector's own direction slows it by 150 units per
		// second. For example, 600 drops to 450 after one second.
		moveVec += moveVec.normalized * acceleration * Time.deltaTime;
		transform.localPosition += moveVec * Time.deltaTime;
		float gap = Vector3.Distance( transform.localPosition, start );
		// Arrival is measured as distance covered from the start, not closeness to the target, so
		// stepping past the target in one frame still ends the flight.
		if(gap >= distance){
			isMove = false;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Loads the prefab again on every call. The caller must call MoveStart on the result.
	/// </summary>
	public static MeatEffect MakeMeat(Transform parent, Vector3 position){
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Game/Meat");
		Transform tr = Instantiate(prefab).transform;
		tr.parent = parent;
		tr.localScale = Vector3.one;
		tr.localPosition = position;

		return tr.GetComponent<MeatEffect>();
	}
}
