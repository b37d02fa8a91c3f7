/*
 * Destroys the whole game object this component sits on, when Destroy is called.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour {
	public void Destroy(){
		Object.Destroy(this.gameObject);
	}

}
