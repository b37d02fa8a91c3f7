/*
 * Forwards each 2D trigger entry to a chosen method on a target object, passing the collider.
 */
using UnityEngine;

public class TouchSensor : MonoBehaviour {

	public GameObject target;
	public string methodName;

	void OnTriggerEnter2D( Collider2D col ){
		target.SendMessage(methodName, col);
	}
}
