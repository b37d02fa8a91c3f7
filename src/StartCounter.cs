/*
 * Runs the countdown before a round. StartCount shows and animates it and plays the start sound,
 * and StartImg switches the picture to the go image. FadeOut makes the character appear and starts
 * fading the sprite. It calls MonsterManager.Init half a second later. End destroys the counter.
 */
using UnityEngine;
using System.Collections;

public class StartCounter : MonoBehaviour {

	private const float removeSec = 1f;
	private const float fadeOutSpeed = 1f;

	public SoundManager audioManager;
	public UISprite sprite;
	public PlayerCharacter character;
	public MonsterManager monManager;
	
	private bool isFadeOut;

	public void StartCount(){
		gameObject.SetActive(true);
		transform.GetComponent<Animator>().SetBool("start", true);
		SoundManager.GetInstance().PlayStart();
	}

	public void StartImg(){
		sprite.spriteName = "play_go";
		Rect rect = sprite.GetAtlasSprite().inner;
		sprite.transform.localScale = new Vector3(rect.width, rect.height, 1);
	}

	public void End(){
		Destroy(gameObject);
	}

	public void FadeOut(){
		isFadeOut = true;
		character.Apear();
		StartCoroutine( MonApear() );
	}

	/// <summary>
	/// The delay lets the character's entrance start before the first monster shows.
	/// </summary>
	private IEnumerator MonApear(){
		yield return new WaitForSeconds(0.5f);

		monManager.Init();
	}

	void FixedUpdate () {
		if(!isFadeOut)
			return;
		// Alpha falls by 1 per second of physics time, so the sprite is clear about a second after
		// the fade starts.
		sprite.alpha -= fadeOutSpeed * Time.fixedDeltaTime;
	}
}
