/*
 * Plays the tutorial through a Session from a brand-new account to completion, and checks how a
 * saved step maps to a tutorial state. The helpers wait on Tutorial's static CURR_STATE and
 * CURR_STEP plus a live Tutorial object, then tap its OK. The round helper finishes the game from
 * its result screen. Each step must be reached in order, since every wait expects exactly the next
 * state and step.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static Tutorial Shown(Tutorial.eSTATE _state, int _step)
	{
		// Up to 600 frames per step; the assert message names the state and step that never
		// appeared.
		Assert.True(Host.RunUntil(() => Tutorial.CURR_STATE == _state && Tutorial.CURR_STEP == _step && Host.Find<Tutorial>() != null, 600), _state + " " + _step);
		return Host.Find<Tutorial>();
	}

	static void Ok(Tutorial.eSTATE _state, int _step)
	{
		Host.Tap(Shown(_state, _step), "ClickOK");
	}

	/// <summary>Runs the round to its result, whose ready button leads on to _next.</summary>
	static void Ready(Session _game, string _next)
	{
		Assert.True(_game.RunTo("GameResult"));
		Host.Tap(Host.Find<GameResultManager>(), "ClickReady");
		Assert.True(_game.RunTo(_next));
	}

	[Fact]
	public void NewPlayerLearnsToPlayToUpgradeAndToUseAWeapon()
	{
		using (Session game = new Session())
		{
			// A new account file read through FACEBOOK_GRAPH signs in a player at tutorial step 0.
			string account = Path.GetTempFileName();
			File.WriteAllText(account, "{\"id\":\"fb-9001\",\"token\":\"fb-token-9001\",\"invitable_friends\":[]}");
			System.Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", account);
			Assert.True(game.Start());
			Assert.Equal(0, AppGameData.mInfoUser.tutorial_step);

			// CONTROL: a round on the lesson's board, where only the hinted swap is taken.
			Ok(Tutorial.eSTATE.CONTROL, 0);
			Assert.True(game.RunTo("Game"));
			StoneManager board = StoneManager.GetInstance();
			Shown(Tutorial.eSTATE.CONTROL, 1);
			Assert.Equal(StoneManager.eTUTORIAL_STATE.WAIT_FOR_DRAG, board.mTutoState);
			Stone[] hint = Host.Field<Stone[]>(board, "hintstones");
			// Picks a neighbour of the first hinted stone other than its hinted partner. Swapping
			// with it leaves the board waiting, so only the hinted swap moves the lesson on.
			Stone other = new[] { STONE_DIR.UP, STONE_DIR.DOWN, STONE_DIR.LEFT, STONE_DIR.RIGHT }
				.Select(d => board.GetAdjoinStone(hint[0], d)).First(s => s != null && s != hint[1]);
			board.controller.CmdSwap(other, hint[0]);
			Host.Frames(10);
			Assert.Equal(StoneManager.eTUTORIAL_STATE.WAIT_FOR_DRAG, board.mTutoState);
			board.controller.CmdSwap(hint[0], hint[1]);
			Ok(Tutorial.eSTATE.CONTROL, 2);
			Ok(Tutorial.eSTATE.CONTROL, 3);
			Assert.Equal(StoneManager.eTUTORIAL_STATE.NONE, board.mTutoState);
			Ready(game, "Main");
			Assert.Equal(1, AppGameData.mInfoUser.tutorial_step);

			// FRUIT: to the item shop, upgrade the fruit, then start.
			Ok(Tutorial.eSTATE.FRUIT, 0);
			Ok(Tutorial.eSTATE.FRUIT, 1);
			Assert.True(game.RunTo("ItemShop"));
			// FRUIT step 2 opens the upgrade confirm. Its OK upgrades the fruit from 1 to 2, and
			// WaitPopup skips the confirm text still shown.
			Ok(Tutorial.eSTATE.FRUIT, 2);
			game.ClickPopup();
			Assert.StartsWith("Upgrade successful!", game.WaitPopup("Upgrade the ATTACK BLOCK."));
			game.ClickPopup();
			Assert.Equal(2, UserData.FruitLevel);
			Ok(Tutorial.eSTATE.FRUIT, 3);
			Assert.True(game.RunTo("Game"));
			Ready(game, "Main");

			// WEAPON: through the item shop to the weapon shop, a free draw, equip, then a round in
			// which the weapon's use ends the tutorial.
			Ok(Tutorial.eSTATE.WEAPON, 0);
			Ok(Tutorial.eSTATE.WEAPON, 1);
			Assert.True(game.RunTo("ItemShop"));
			Ok(Tutorial.eSTATE.WEAPON, 2);
			Assert.True(game.RunTo("WeaponShop"));
			Ok(Tutorial.eSTATE.WEAPON, 3);
			// Kept to show that the tutorial's draw costs no meat.
			int meat = UserData.meat;
			Ok(Tutorial.eSTATE.WEAPON, 4);
			WeaponRandomPop draw = Host.Field<WeaponRandomPop>(Host.Find<WeaponPanel>(), "mRandomPop");
			Assert.True(Host.RunUntil(() => draw.gameObject.activeSelf && Host.Field<GameObject>(draw, "mResult").activeSelf, 200));
			Assert.Equal(meat, UserData.meat);
			Host.Tap(draw, "closeButton");
			Ok(Tutorial.eSTATE.WEAPON, 5);
			Shown(Tutorial.eSTATE.WEAPON, 6);
			// Single: the only owned weapon listed is the one just drawn, and tapping it equips
			// it.
			Host.Tap(Engine.FindAll<WeaponSelectItem>().Single(), "OnClick");
			Ok(Tutorial.eSTATE.WEAPON, 7);
			Assert.True(game.RunTo("Game"));
			board = StoneManager.GetInstance();
			Ok(Tutorial.eSTATE.WEAPON, 8);
			hint = Host.Field<Stone[]>(board, "hintstones");
			board.controller.CmdSwap(hint[0], hint[1]);
			Ok(Tutorial.eSTATE.WEAPON, 9);
			// The weapon's use at step 9 completes the tutorial. The saved step becomes 2, and
			// this round's result leads to the item shop rather than the map.
			Assert.Equal(Tutorial.eSTATE.COMPLETE, Tutorial.CURR_STATE);
			Ready(game, "ItemShop");
			Assert.Equal(2, AppGameData.mInfoUser.tutorial_step);
			Assert.True(Tutorial.IsComplete);
		}
	}

	[Fact]
	public void SavedStepZeroStartsWithControlOneWithWeaponAndAnyOtherIsComplete()
	{
		// Needs no Session: a fresh InfoUser replaces the static user. SAVE_STATE follows
		// tutorial_step: 0 gives CONTROL, 1 gives WEAPON, and 2 or -1 give COMPLETE, with
		// IsComplete true only then.
		AppGameData.mInfoUser = new InfoUser();
		foreach ((int step, Tutorial.eSTATE state) in new[] { (0, Tutorial.eSTATE.CONTROL), (1, Tutorial.eSTATE.WEAPON), (2, Tutorial.eSTATE.COMPLETE), (-1, Tutorial.eSTATE.COMPLETE) })
		{
			AppGameData.mInfoUser.tutorial_step = step;
			Assert.Equal(state, Tutorial.SAVE_STATE);
			Assert.Equal(state == Tutorial.eSTATE.COMPLETE, Tutorial.IsComplete);
		}
	}
}
