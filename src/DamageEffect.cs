/*
 * Shows a damage amount on a label with thousands separators and destroys its own object on
 * request.
 */
using UnityEngine;

public class DamageEffect : MonoBehaviour {

	public UILabel label;

	public int Damage{
		set{ label.text = value.ToString("#,###"); }
	}

	public void Remove(){
		Destroy( this.gameObject );
	}
}
