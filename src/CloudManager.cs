/*
 * Spawns a cloud prefab as a child every makeTermSec seconds. It initialises both the clouds
 * already placed under it and each new one by sending them an Init message. A new cloud starts at
 * startPosition, raised by one of five sample heights plus up to 20 units of random jitter.
 */
using UnityEngine;

public class CloudManager : MonoBehaviour {
	#region member variables

	public GameObject pfCloud;
	public Vector3 startPosition;
	public float maxHeight = -46f;
	public float minHeight = -306f;
	public float makeTermSec = 5.0f;
	private float timeCheck = 0.0f;

	private float[] heightSample = new float[] { -80.0f, -104.0f, -134.0f, -164.0f, -190.0f };

	#endregion // member variables

	#region member functions

	void Start () {
		int count = transform.childCount;

		for(int i=0; i<count; i++) {
			transform.GetChild(i).SendMessage("Init");
		}
	}

	void Update () {
		timeCheck += Time.deltaTime;
		if(timeCheck >= makeTermSec) {
			// Subtracting the term keeps leftover time instead of dropping it. With a 5 s term,
			// 5.3 s of total time carries 0.3 s into the next interval.
			timeCheck -= makeTermSec;
			MakeCloud();
		}
	}

	private void MakeCloud() {
		Transform sprite = GameObject.Instantiate(pfCloud).transform;
		sprite.parent = transform;
		sprite.localScale = Vector3.one * UnityEngine.Random.Range(0.7f, 1f);
		sprite.localPosition = startPosition + Vector3.up * (heightSample[UnityEngine.Random.Range(0, heightSample.Length)] + UnityEngine.Random.Range(-20.0f, 20.0f));
		sprite.SendMessage("Init");
	}

	#endregion // member functions
}
