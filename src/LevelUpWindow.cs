/*
 * Level-up popup. Pop shows the window with the new level and a small hidden group. After a 0.1 s
 * delay, a chain of per-frame coroutines grows the group past full size, shrinks it back, then
 * shows the OK button and spins the spotlight. Each step starts the next coroutine instead of
 * looping.
 */
using UnityEngine;
using System.Collections;

public class LevelUpWindow : MonoBehaviour
{
	[SerializeField]
	Transform	mGroup		= null;
	[SerializeField]
	UILabel		lLevel		= null;
	[SerializeField]
	Transform	mSpotLight	= null;
	[SerializeField]
	GameObject	mOKButton	= null;
	
	public void Pop()
	{
		this.gameObject.SetActive( true );
		lLevel.text = string.Empty + AppGameData.mInfoGameResult.level;
		mGroup.localScale = new Vector3( 0.1f, 0.1f, 1f );
		mGroup.gameObject.SetActive( false );
		mOKButton.SetActive( false );

		StartCoroutine( ReadyForUpdate() );
	}
	
	IEnumerator ReadyForUpdate()
	{
		yield return new WaitForSeconds( 0.1f );
		mGroup.gameObject.SetActive( true );
		StartCoroutine( UpdateScale(0, 0.1f) );
	}
	
	IEnumerator UpdateScale(int _state, float _scale)
	{
		yield return new WaitForEndOfFrame();
		mGroup.localScale = new Vector3( _scale, _scale, 1 );
		if( _state == 0 ) {
			// Example: starting from 0.1 and adding 0.05 per frame reaches about 1.1 after 20
			// frames, which switches to the shrink state.
			_scale += 0.05f;
			if( _scale >= 1.1f ) {
				_state = 1;
			}
		}
		else {
			// The grow phase stops at about 1.1, so the first step here already drops to 1.1 or
			// below: 1.1 shows for one frame, then the scale is set to one.
			_scale -= 0.01f;
			if( _scale <= 1.1f ) {
				mGroup.localScale = Vector3.one;
				StartCoroutine( UpdateSpotLight() );
				mOKButton.SetActive( true );
				yield break;
			}
		}
		StartCoroutine( UpdateScale( _state, _scale ) );
	}

	IEnumerator UpdateSpotLight()
	{
		yield return new WaitForEndOfFrame();
		// Turns one degree per frame and keeps going for as long as the coroutines keep running.
		mSpotLight.Rotate( Vector3.back, 1f );
		StartCoroutine( UpdateSpotLight() );
	}
}
