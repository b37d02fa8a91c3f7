/*
 * Checks how SoundManager starts its music and applies the saved sound settings, without a
 * Session. Each test calls Host.Setup itself and sets PlayerPrefs before any frame runs. Mute
 * flags are checked only after Engine.Frame, since they are applied on a frame rather than at the
 * call.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SoundTests
{
	[Fact]
	public void SoundManagerPlaysMusicAndMutesWhatTheSavedSettingsTurnOff()
	{
		Host.Setup();
		PlayerPrefs.SetInt("BGMSound", 0);
		PlayerPrefs.SetInt("EtcSound", 0);

		SoundManager sound = SoundManager.GetInstance();
		sound.BGMStart();
		Assert.Equal("mrnutheme", sound.bgm.clip.name);
		Assert.True(sound.bgm.isPlaying);
		Assert.True(sound.IsBGMPlay());

		sound.GameBGMStart();
		Assert.Equal("gametheme", sound.bgm.clip.name);
		Assert.False(sound.IsBGMPlay());

		// The saved zeros take effect here, muting music, effects and the static isMute of each
		// sound-playing class.
		Engine.Frame();
		Assert.True(sound.bgm.mute);
		Assert.True(sound.etc.mute);
		Assert.True(Stone.isMute && Monster.isMute && ButtonSound.isMute && AttackExplosion.isMute);
		Assert.Same(sound, SoundManager.GetInstance());
	}

	[Fact]
	public void SoundIsOnWhenNothingIsSavedAndAToggleSavesAndAppliesItsChoice()
	{
		Host.Setup();
		SoundManager sound = SoundManager.GetInstance();
		Engine.Frame();
		Assert.False(sound.bgm.mute);
		Assert.False(sound.etc.mute || Stone.isMute || Monster.isMute || ButtonSound.isMute || AttackExplosion.isMute);

		// A new button's first frame saves 1 when nothing was stored. Toggle then writes 0, shows
		// btn_off and mutes only the music.
		BGMButton music = Engine.Make("BGMButton", typeof(BGMButton)).GetComponent<BGMButton>();
		Engine.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("BGMSound"));
		music.Toggle();
		Assert.Equal(0, PlayerPrefs.GetInt("BGMSound"));
		Assert.Equal("btn_off", music.mSprite.spriteName);
		Assert.True(sound.bgm.mute);
		Assert.False(sound.etc.mute);
	}
}
