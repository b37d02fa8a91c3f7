/*
 * Checks the round's result screen, reached by playing a short round that makes one match. The
 * result test sets the player's experience and stage score on the server first, so the round
 * brings both a level-up and a new best score. Closing the result must show the level-up, then
 * refresh the user and friends and load Main. The other tests check where Ready leads, in and out
 * of the tutorial, and that a guest round sends nothing to the server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
	/// <summary>Plays a round from the item shop with one three-stone match, until its result shows.</summary>
	static void PlayRound(Session _game)
	{
		StoneManager board = _game.EnterRound();
		Session.WaitInput(board);
		// Stones are indexed [x][y], with y 0 the bottom row.
		Stone[][] stones = Host.Field<Stone[][]>(board, "stones");
		stones[0][0].SetSymbol(Stone.SYMBOL.a);
		stones[1][0].SetSymbol(Stone.SYMBOL.a);
		stones[2][0].SetSymbol(Stone.SYMBOL.b);
		stones[2][1].SetSymbol(Stone.SYMBOL.a);
		// Before the swap the bottom row reads a a b, with an a above the b at (2, 1). Swapping
		// (2, 0) and (2, 1) puts that a at (2, 0), which makes three a's in the bottom row.
		board.controller.CmdSwap(stones[2][0], stones[2][1]);
		// The round then plays on by itself until its time ends and the result scene loads.
		Assert.True(_game.RunTo("GameResult"));
	}

	[Fact]
	public void ResultShowsTheRoundAndClosingRefreshesTheMainDataThenLoadsMain()
	{
		using (Session game = new Session())
		{
			// Experience of 1499 lets the round's experience give a level-up, which is asserted
			// below.
			game.Server.User("fb-1001")["exp"] = 1499;
			// A best of 0 on stage 4 makes any score a new best, so the new-score popup must show.
			game.Server.User("fb-1001")["scores"]["4"] = 0;
			PlayRound(game);
			GameResultManager result = Host.Find<GameResultManager>();
			InfoGameResult info = AppGameData.mInfoGameResult;
			Assert.True(info.stage_score > 0 && info.levelup);

			// Sixty frames, two seconds at the fixed step, give the window time to fill in.
			Host.Frames(60);
			ResultWindow window = result.resultWindow;
			Assert.True(window.gameObject.activeSelf);
			Assert.Equal(info.stage_score.ToString("#,##0"), window.lGameScore.text);
			Assert.Equal(info.stage_total_score.ToString("#,##0"), window.lTotalScore.text);
			Assert.Equal(info.stage_coin.ToString("#,##0"), window.lGetMeat.text);
			Assert.True(window.newScorePopup.gameObject.activeSelf);
			Assert.Equal(info.stage_total_score.ToString("#,###"), window.newScorePopup.lScore.text);

			// Closing shows the level-up first; its OK refreshes the user and friends, then Main.
			result.CloseResultWindow();
			Assert.True(result.levelupWindow.gameObject.activeSelf);
			// The map showed level 3, so the level-up window reads 4.
			Assert.Equal("4", Host.Field<UILabel>(result.levelupWindow, "lLevel").text);
			Host.Tap(result, "DailyMissionCheck");
			Assert.True(game.RunTo("Main"));
			// The first six requests cover starting, the item shop and the round. After them come
			// the round's record, then the refresh of user and friends on the way back to Main.
			Assert.Equal(new[] { "record", "get_user", "game_friends", "rank" }, game.Server.Requests.Skip(6));
			// Clearing stage 4 moves the player on to stage 5.
			Assert.Equal(5, UserData.stage);
		}
	}

	[Fact]
	public void ReadyGoesToTheItemShopOrToMainDuringALesson()
	{
		using (Session game = new Session())
		{
			PlayRound(game);
			Host.Tap(Host.Find<GameResultManager>(), "ClickReady");
			Assert.True(game.RunTo("ItemShop"));

			Assert.True(game.Open("GameResult"));
			// Setting the tutorial state turns the same Ready tap toward Main.
			Tutorial.CURR_STATE = Tutorial.eSTATE.FRUIT;
			Host.Tap(Host.Find<GameResultManager>(), "ClickReady");
			Assert.True(game.RunTo("Main"));
		}
	}

	[Fact]
	public void GuestPlaysARoundWithoutTheServerAndReturnsToLoad()
	{
		using (Session game = new Session())
		{
			// With no account file set, Load offers a login popup instead of signing in.
			System.Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", null);
			game.Start("Load");
			Assert.NotNull(game.WaitPopup());
			// Requests is a list, so its count here marks where Load's first answers end.
			int requests = game.Server.Requests.Count;

			Host.Tap(Host.Find<LoadManager>(), "ClickGuest");
			Assert.True(game.RunTo("Game"));
			StoneManager board = StoneManager.GetInstance();
			Session.WaitInput(board);
			Assert.True(game.RunTo("Load"));
			// The board's object has been destroyed, and a destroyed object compares equal to
			// null.
			Assert.True(board == null);
			// Load asks the server again up to its login popup, when nothing is in flight: the round
			// itself sent nothing, no play and no record.
			Assert.NotNull(game.WaitPopup());
			// The requests after the round repeat Load's first ones exactly. Had the round sent a
			// play or a record, the two halves would differ.
			Assert.Equal(game.Server.Requests.Take(requests), game.Server.Requests.Skip(requests));
		}
	}
}
