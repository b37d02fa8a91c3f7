using UnityEngine;

/// <summary>
/// Plays the click sound when its button is tapped, unless effects are muted.
/// </summary>
public class ButtonSound : MonoBehaviour
{
	public static bool isMute;

	void OnClick()
	{
		if (!isMute)
			SoundManager.GetInstance().ButtonClick();
	}
}
