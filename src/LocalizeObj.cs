/*
 * Swaps a UISprite to its Spanish variant. Awake records the original name so Start can turn, for
 * example, "logo" into "logo_es" and resize it; other languages keep the original.
 */
using UnityEngine;

public class LocalizeObj : MonoBehaviour 
{
	UISprite mUISprite;
	private string mStrName = string.Empty;

	void Awake()
	{
		mUISprite = GetComponent<UISprite>();		
		if(mUISprite != null)
		{
			mStrName = mUISprite.spriteName;
		}
	}

	void Start () 
	{

		if( mUISprite != null )
		{
			SystemLanguage language = AppGameData.mSystemLanguage;
			Util.Log("LocalizeObj start syslang = " + language.ToString());
			if(language == SystemLanguage.Spanish) {
				mUISprite.spriteName = mStrName + "_es";
				mUISprite.MakePixelPerfect();
			}			
		}
	}

}
