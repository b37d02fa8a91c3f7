/*
 * Shows a score number on a label and plays its animation through the IsAct flag. Its Destroy
 * method removes the whole object.
 */
using UnityEngine;

public class StoneScoreEffect : MonoBehaviour {
	public UILabel label;

	public UnityEngine.Animator anim;
	public int Score{
		set{ label.text = value.ToString(); }
	}
	//애니메이션 전환관련
	void Start () {
		anim = transform.GetComponent<Animator>();
	}

	public void Destroy(){
		anim.SetBool("IsAct" , false);
		Destroy(this.gameObject);
	}

	public void Act(){
		anim.SetBool("IsAct" , true);
	}
}
