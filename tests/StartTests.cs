/*
 * Follows the start of the game from the Load scene to the first screen after sign-in. Each test
 * edits the server's data, stops the server or changes the Facebook setting before Start. It then
 * checks the requests sent, the user data loaded, or the popup shown where loading stops. Start is
 * given "Load" where loading is expected to stop there.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartSignsInWithFacebookAndReachesTheStageMap()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());

			// The exact sequence of requests made at start, in order; a reordering or extra call
			// fails this.
			Assert.Equal(new[] { "update_check", "configuration", "authorize", "game_friends", "rank" }, game.Server.Requests);
			Assert.Equal("fb-1001", UserData.userId);
			Assert.Equal(600, AppGameData.mConfig.life_cooltime);
			Assert.Equal(new[] { "fb-1002", "fb-1003", "fb-1004", "fb-1005" }, UserData.GAME_FRIENDS.Select(f => f.user_id));
			Assert.Equal(2, UserData.GAME_FRIENDS.Single(f => f.user_id == "fb-1005").stage);
			// One profile picture file is saved per user, named by id, including the player's own.
			foreach (string id in new[] { "fb-1001", "fb-1002", "fb-1003", "fb-1004", "fb-1005" })
				Assert.True(File.Exists(Path.Combine(PictureManager.DIR, id)), id);
			Assert.NotNull(UserData.GetData("BOOSTER"));
		}
	}

	[Fact]
	public void UserWithAnAttendanceGiftGoesToItInsteadOfTheMap()
	{
		using (Session game = new Session())
		{
			game.Server.User("fb-1001")["is_receive_attendace_gift"] = true;
			Assert.True(game.Start("AttendanceGift"));
		}
	}

	[Fact]
	public void NetworkErrorShowsItsPopupAndItsOkRestartsLoad()
	{
		using (Session game = new Session())
		{
			// With the server gone every request fails, so the game stays in Load and Start's
			// result is not checked.
			game.Server.Dispose();
			game.Start("Load");
			Assert.Equal("Network connection is unstable. Please try again later.", game.WaitPopup());

			LoadManager first = Host.Find<LoadManager>();
			game.ClickPopup();
			Engine.Frame();
			Assert.Null(Host.PopupText());
			// Compared with == because a destroyed object only compares equal to null: the OK
			// reloads Load, replacing the old LoadManager with one that fails again.
			Assert.True(first == null);
			Assert.NotNull(Host.Find<LoadManager>());
			Assert.Equal("Network connection is unstable. Please try again later.", game.WaitPopup());
		}
	}

	[Fact]
	public void OldBuildIsSentToTheStoreByTheUpdatePopup()
	{
		using (Session game = new Session())
		{
			// A minimum build of 2 triggers the update popup. Its OK opens the store and quits,
			// and configuration is never asked for.
			game.Server.Data["update_check"]["min_build"] = 2;
			game.Start("Load");
			Assert.Equal("Please download the new update.", game.WaitPopup());

			game.ClickPopup();
			Assert.Equal(new[] { "market://details?id=game" }, Application.OpenedURLs);
			Assert.True(Application.QuitCalled);
			Assert.DoesNotContain("configuration", game.Server.Requests);
		}
	}

	[Fact]
	public void FacebookLoginErrorShowsItsPopup()
	{
		using (Session game = new Session())
		{
			// Clearing the path the Session set makes the Facebook login fail, so authorize is
			// never sent.
			System.Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", null);
			game.Start("Load");
			Assert.StartsWith("Facebook Login Error Response:\n", game.WaitPopup());
			Assert.DoesNotContain("authorize", game.Server.Requests);
		}
	}
}
