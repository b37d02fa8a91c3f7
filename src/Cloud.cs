/*
 * Moves one cloud sprite sideways at a random speed and direction until it leaves a fixed x range,
 * then destroys it. Update does nothing until Init runs, because isMove starts false. CloudManager
 * sends Init by message.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	private const float min_x = -150.0f;
	private const float max_x = 800.0f;

	#region member variables

	public UISprite sprite;
	private float speed;
	private Vector3 moveVec;

	private bool isMove;

	#endregion // member variables

	#region member functions

	void Init () {
		speed = UnityEngine.Random.Range(20.0f, 50.0f);
		// Half the time the speed is negated. A cloud moving right starts at min_x and one moving
		// left starts at max_x, so a speed of -30 places it at x 800.
		speed *= UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1;

		Vector3 pos = transform.localPosition;
		pos.x = speed > 0.0f ? min_x : max_x;
		transform.localPosition = pos;
		moveVec = Vector3.right * speed;

		string[] spriteName = new string[] { "play_cloud_01", "play_cloud_02" };
		sprite.spriteName = spriteName[UnityEngine.Random.Range(0, spriteName.Length)];

		Rect rect = sprite.GetAtlasSprite().inner;
		transform.localScale = new Vector3(rect.width, rect.height, 1.0f);

		transform.localScale = Vector3.one * UnityEngine.Random.Range(0.7f, 1f);

		isMove = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isMove) {
			transform.localPosition += moveVec * Time.deltaTime;

			// The flag is cleared before Destroy so no more movement happens before the object is
			// removed.
			if(transform.localPosition.x > max_x || transform.localPosition.x < min_x) {
				isMove = false;
				Destroy(gameObject);
			}
		}
	}

	#endregion // member functions
}
