using UnityEngine;

public class CrossEffect : MonoBehaviour {

	public UISprite left;
	public UISprite right;
	public UISprite down;
	public UISprite up;
	
	private float lifeTime = 0.3f;

	/// <summary>
	/// The arms stretch across a 7-cell board, 90 units per cell, measured from this cell's
	/// centre. For X = 2 the left arm is 225 and the right arm is 405.
	/// </summary>
	public void SetPosition(Position position){
		Vector3 worldPosition = Stone.GetWorldPosition(position);
		transform.localPosition = worldPosition;
		
		Vector3 leftScale = left.transform.localScale;
		leftScale.x = position.X * 90 + 45;
		left.transform.localScale = leftScale;
		
		Vector3 rightScale = right.transform.localScale;
		rightScale.x = (7 - position.X) * 90 - 45;
		right.transform.localScale = rightScale;
		
		Vector3 upScale = up.transform.localScale;
		upScale.x = (7 - position.Y) * 90 - 45;
		up.transform.localScale = upScale;
		
		Vector3 downScale = down.transform.localScale;
		downScale.x = position.Y * 90 + 45;
		down.transform.localScale = downScale;
	}

	/// <summary>
	/// Removes itself after 0.3 seconds.
	/// </summary>
	void Update () {
		lifeTime -= Time.deltaTime;
		if(lifeTime <= 0) {
			enabled = false;
			Destroy(gameObject);
		}
	}
}
