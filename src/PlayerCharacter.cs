/*
 * Drives the player character's animator: the entrance, normal and fever sprite forms, and the
 * landing effect. It also runs the booster's final attack. That slides the character right each
 * frame, fires the GUI finish effect once it reaches the given x, and reports progress through a
 * static state that other code reads.
 */
using UnityEngine;
using System.Collections;

public class PlayerCharacter : MonoBehaviour {
	/// <summary>
	/// 0 means the final attack has not reached its target, 1 means the finish effect has fired,
	/// and 2 means the character is past x 3.2. WeaponEffectManager waits for 2 before ending the
	/// game.
	/// </summary>
	public static int mStateAttack = 0;

	private Animator anim;
	public Monster enemy;
	public UISprite sprite;
	public GUIManager mGUIManager;
	
	
	void Start () {
		mStateAttack = 0;
		anim = transform.GetComponent<Animator>();
	}

	public void Apear(){
		anim.SetBool("Start", true);	
	}

	/// <summary>
	/// Resizes the sprite to the inner rect of the new atlas image so it keeps its pixel size.
	/// </summary>
	public void FeverForm(){
		sprite.spriteName = "c_02";
		Rect rect = sprite.GetAtlasSprite().inner;
		sprite.transform.localScale = new Vector3(rect.width, rect.height, 1);

		anim.SetBool("IsFeverMode", true);
	}

	public void NormalForm(){
		sprite.spriteName = "c_01";
		Rect rect = sprite.GetAtlasSprite().inner;
		sprite.transform.localScale = new Vector3(rect.width, rect.height, 1);

		anim.SetBool("IsFeverMode", false);
	}

	public void Landing(){
		LandingEffect.Make(new Vector3(178, -362, 0), this.transform.parent);
	}

	//부스터 최종스킬
	public void BoosterFinalAttack(float _x){
		mStateAttack = 0;
		anim.SetBool("IsFeverMode", true);
		StartCoroutine( WaitToAttack(_x) );
	}

	IEnumerator WaitToAttack(float _x){
		yield return new WaitForSeconds(0.5f);
		StartCoroutine( UpdateFinalAttack(_x) );
	}

	/// <summary>
	/// Each pass moves the character 0.05 world units right and then starts itself again. This
	/// keeps going until the component or object stops, even after state 2 is reached.
	/// </summary>
	IEnumerator UpdateFinalAttack(float _x){
		yield return new WaitForEndOfFrame();
		transform.position += Vector3.right * 5 * 0.01f;

		//목표 도달
		if(mStateAttack == 0 && transform.position.x >= _x){
			mStateAttack = 1;

			//부스터 최종공격 연출
			mGUIManager.FinalAttack();
			SoundManager.GetInstance().PlayBomb();
			yield return new WaitForSeconds(0.3f);
		}

		//목표 지나감
		if(transform.position.x > 3.2f){
			mStateAttack = 2;
		}

		StartCoroutine(UpdateFinalAttack(_x));
	}
}
