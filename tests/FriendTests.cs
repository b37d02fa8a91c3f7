/*
 * Drives the friend screens of a running game (stage ranking, sending axes, the message box,
 * invitations and settings) against the session's server, each test in its own Session that is
 * disposed when the test ends. A test starts the game and reaches a screen from a map button or by
 * scene name. It then taps screen methods by name and reads the labels, sprites and colliders of
 * the rows, the game's static data, and the user records and request log the server keeps. Some
 * tests change the server's user records between steps, so the next answer differs. Rows and
 * Pictures read back what a list screen holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FriendTests
{
	/// <summary>
	/// Reads the UIGrid kept in the screen field named by _gridOwnerField and returns component T
	/// of each active child, in child order. Inactive children are skipped, so counts and orders
	/// match only the rows shown; a child without T gives a null entry.
	/// </summary>
	static T[] Rows<T>(string _gridOwnerField, Component _screen) where T : Component
	{
		Transform grid = Host.Field<UIGrid>(_screen, _gridOwnerField).transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf)
			.Select(t => t.GetComponent<T>()).ToArray();
	}

	[Fact]
	public void StageRankingListsThePlayersOnThatStage()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			// Stage buttons are told apart by IDX, which counts from 0 (MapTests sees 0 to 19), so
			// IDX 3 is the fourth stage.
			MonsterButton stage4 = Engine.FindAll<MonsterButton>().Single(b => b.IDX == 3);
			Host.Tap(stage4, "ClickMonster");
			Assert.True(game.RunTo("Ranking"));

			// Theo is on stage 2, so only the player and the three friends on stage 4 are ranked.
			GameRankItem[] rows = Rows<GameRankItem>("mUIGrid", Host.Find<HunterRanking>());
			// Rows run from the highest score down, and the friend with no score is last.
			Assert.Equal(new[] { "Mina", "Hunter", "Jun", "Sora" }, rows.Select(r => r.lName.text));
			// Scores use thousands separators, so 12400 reads "12,400"; a missing score reads "NO
			// SCORE".
			Assert.Equal(new[] { "12,400", "9,000", "7,600", "NO SCORE" }, rows.Select(r => r.lScore.text));
			// First place shows a medal sprite instead of a number, while the fourth row shows its
			// rank as text.
			Assert.Equal(new[] { "ranking_medal01", "4" }, new[] { rows[0].sRank.spriteName, rows[3].lRank.text });
			// Pictures arrive over later frames, so five frames pass before the player's row is
			// checked for the texture named after the player's id.
			Host.Frames(5);
			Assert.Equal("fb-1001", rows[1].tPic.mainTexture.name);

			// On stage 2 the player, now on stage 4, is left out though a score is recorded there.
			Assert.True(game.Open("Main"));
			// IDX 1 is the second stage.
			Host.Tap(Engine.FindAll<MonsterButton>().Single(b => b.IDX == 1), "ClickMonster");
			Assert.True(game.RunTo("Ranking"));
			Assert.Equal(new[] { "Theo" }, Rows<GameRankItem>("mUIGrid", Host.Find<HunterRanking>()).Select(r => r.lName.text));
		}
	}

	/// <summary>The list indices that hold a picture material, in order.</summary>
	static int[] Pictures(Component _screen)
	{
		// Sorting is needed because a Dictionary's key order is not defined, and the tests compare
		// exact sequences.
		return Host.Field<Dictionary<int, Material>>(_screen, "mPictures").Keys.OrderBy(k => k).ToArray();
	}

	[Fact]
	public void LongListsKeepPicturesTenRowsAroundTheRowsShownAsTheyScrollAndShrink()
	{
		using (Session game = new Session())
		{
			// The account file gives the player fb-1001 and 30 invitable friends, fb-30 to fb-329,
			// named F0 to F29, so the invite list is long enough to scroll. FACEBOOK_GRAPH points
			// the game at this file.
			string account = Path.GetTempFileName();
			File.WriteAllText(account, "{\"id\":\"fb-1001\",\"token\":\"fb-token-1001\",\"invitable_friends\":[" + string.Join(",",
				Enumerable.Range(0, 30).Select(i => "{\"id\":\"fb-3" + i + "\",\"name\":\"F" + i + "\",\"picture\":{\"data\":{\"url\":\"/picture/fb-3" + i + "\"}}}")) + "]}");
			Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", account);
			// Thirty gifts of 10 coin each from Mina go into the player's inbox. With the two
			// messages already there (see MessageBoxReceivesOneGiftOrAllOfThem) the box holds 32
			// rows, indices 0 to 31.
			for (int i = 0; i < 30; i++)
				game.Server.User("fb-1001")["inbox"].AsArray().Add(new JsonObject { ["id"] = "m" + i, ["from_user_id"] = "fb-1002", ["category"] = "gift",
					["from"] = "Mina", ["type"] = "coin", ["value"] = 10, ["remain_time"] = 86400, ["reg_at"] = 0, ["is_get"] = false });
			Assert.True(game.Start());
			// Thirty friends ranked 1 to 30 who all take gifts. Each screen gets its own copy of
			// the list, so a screen that changes its list leaves the others alone.
			List<InfoFriend> friends = Enumerable.Range(1, 30).Select(i => new InfoFriend { user_id = "fb-4" + i, name = "G" + i, rank = i, allow_gift = true }).ToList();

			// Rows 20 to 27 shown keep pictures 10 to 29; back at the top, 0 to 17, and the rows
			// ranked 1 to 3 show their medals again.
			AppGameData.mRank = new List<InfoFriend>(friends);
			Assert.True(game.Open("Ranking"));
			HunterRanking ranking = Host.Find<HunterRanking>();
			UIDraggablePanel2 panel = Host.Field<UIDraggablePanel2>(ranking, "mDragPanel");
			panel.DragTo(20);
			// The window is ten rows either side of those shown. Here 20 - 10 = 10 at the start,
			// and 27 + 10 = 37 at the end, which is cut to the last index, 29. That gives
			// Range(10, 20).
			Assert.Equal(Enumerable.Range(10, 20), Pictures(ranking));
			panel.DragTo(0);
			// Back at the top rows 0 to 7 show, so the window is 0 to 7 + 10 = 17, which is
			// Range(0, 18).
			Assert.Equal(Enumerable.Range(0, 18), Pictures(ranking));
			// Ranks 1 to 3 sit in the first three rows.
			Assert.All(Rows<GameRankItem>("mUIGrid", ranking).Take(3), r => Assert.True(r.sRank.gameObject.activeSelf));

			AppGameData.mGameFriends = new List<InfoFriend>(friends);
			Assert.True(game.Open("HelpFriends"));
			HelpFriend help = Host.Find<HelpFriend>();
			// HelpFriend lists the same 30 friends from mGameFriends and keeps the same 10 to 29
			// window.
			Host.Field<UIDraggablePanel2>(help, "mDragPanel").DragTo(20);
			Assert.Equal(Enumerable.Range(10, 20), Pictures(help));

			// Taking row 20 away: the pictures above it move down one.
			Assert.True(game.FromMap("InviteButton", "Invite"));
			InviteFriendsManager invite = Host.Find<InviteFriendsManager>();
			Host.Field<UIDraggablePanel2>(invite, "mDragPanel").DragTo(20);
			Assert.Equal(Enumerable.Range(10, 20), Pictures(invite));
			// The tap goes to the row whose list index is 20, not the twentieth child, because the
			// grid's children are shown in whatever order the panel holds them.
			Host.Tap(Rows<InviteFriendsListItem>("mUIGrid", invite).Single(r => r.ListItem.Index == 20), "InviteButton");
			game.ClickPopup();
			// Meat goes from the starting 8,000 to 9,000 only once the invitation has gone
			// through, so this waits for the request to end.
			Assert.True(Host.RunUntil(() => UserData.meat == 9000, 30));
			// With 29 rows left, the window still starts at 10 but ends at the new last index 28.
			// The pictures that were at 21 to 29 now sit at 20 to 28.
			Assert.Equal(Enumerable.Range(10, 19), Pictures(invite));

			Assert.True(game.FromMap("MessageButton", "MessageBox"));
			MessageBoxManager box = Host.Find<MessageBoxManager>();
			box.mDragPanel.DragTo(20);
			// Rows 20 to 27 shown in 32 rows: 10 to 31, which is Range(10, 22).
			Assert.Equal(Enumerable.Range(10, 22), Pictures(box));
			Host.Tap(Rows<MessageItem>("mUIGrid", box).Single(r => r.ListItem.Index == 20), "ClickOK");
			// Receiving one gift of 10 coin takes meat from 9,000 to 9,010. That leaves 31 rows,
			// and the window shrinks to 10 to 30.
			Assert.True(Host.RunUntil(() => UserData.meat == 9010, 30));
			Assert.Equal(Enumerable.Range(10, 21), Pictures(box));
		}
	}

	[Fact]
	public void AxeGoesToAFriendWhoTakesGiftsAndIsNotCoolingDown()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.FromMap("SendAxeButton", "HelpFriends"));

			// Sora takes no gifts, so is not listed.
			GameHelpItem[] rows = Rows<GameHelpItem>("mUIGrid", Host.Find<HelpFriend>());
			// Every friend but Sora is listed, in this order.
			Assert.Equal(new[] { "Mina", "Jun", "Theo" }, rows.Select(r => r.lName.text));
			rows[0].SendGift();
			// SendGift asks first, and nothing goes out until the popup is confirmed.
			Assert.Equal("Will you send an AXE to your friend?", Host.PopupText());
			game.ClickPopup();
			// Once sent, the row's button turns to its off sprite and its collider is disabled, so
			// the same friend cannot be sent twice.
			Assert.True(Host.RunUntil(() => Host.Field<UISprite>(rows[0], "mSendBtn").spriteName == "send_bt_off", 30));
			Assert.False(Host.Field<BoxCollider>(rows[0], "mBtnCol").enabled);
			// The gift reaches fb-1002, Mina's id, as a life from the player.
			Assert.Contains(game.Server.User("fb-1002")["inbox"].AsArray(), g => (string)g["from_user_id"] == "fb-1001" && (string)g["type"] == "life");

			// A friend who stopped taking gifts meanwhile: the server's refusal is shown as it says.
			game.Server.User("fb-1003")["allow_gift"] = false;
			rows[1].SendGift();
			game.ClickPopup();
			// WaitPopup is given the question's text, so the text it returns is the next popup's:
			// the server's refusal, word for word.
			Assert.Equal("This friend takes no gifts", game.WaitPopup("Will you send an AXE to your friend?"));
			game.ClickPopup();
			// After the refusal the screen is still enabled and usable.
			Assert.True(Host.Find<HelpFriend>().enabled);

			// Mina is cooling down now; with no one left the list says so.
			game.Server.User("fb-1005")["allow_gift"] = false;
			Assert.True(game.FromMap("SendAxeButton", "HelpFriends"));
			Assert.Empty(Rows<GameHelpItem>("mUIGrid", Host.Find<HelpFriend>()));
			Assert.Equal("There are no friends to display.", Host.Field<UILabel>(Host.Find<HelpFriend>(), "mEmptyLabel").text);
		}
	}

	[Fact]
	public void MessageBoxReceivesOneGiftOrAllOfThem()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.FromMap("MessageButton", "MessageBox"));
			MessageBoxManager box = Host.Find<MessageBoxManager>();
			MessageItem[] rows = Rows<MessageItem>("mUIGrid", box);
			// The player's inbox starts with two messages: an axe from Mina and meat from the
			// administrator.
			Assert.Equal(new[] { "Mina", "Administrator" }, rows.Select(r => r.mUserName.text));
			Assert.Equal(new[] { "axe", "meat" }, rows.Select(r => r.mGiftIcon.spriteName));

			Host.Tap(rows[0], "ClickOK");
			// Taking Mina's axe raises the player's axes from 5 to 6.
			Assert.True(Host.RunUntil(() => UserData.axe == 6, 30));
			Assert.Equal(new[] { "Administrator" }, Rows<MessageItem>("mUIGrid", box).Select(r => r.mUserName.text));

			Host.Tap(box, "ClickGetAll");
			// Taking all means the administrator's meat, which takes 8,000 to 8,500. The grid
			// empties, the button's collider turns off, and the server's inbox is empty too.
			Assert.True(Host.RunUntil(() => UserData.meat == 8500, 30));
			Assert.Empty(Rows<MessageItem>("mUIGrid", box));
			Assert.False(box.mGetAllBtnBoxCollider.enabled);
			Assert.Empty(game.Server.User("fb-1001")["inbox"].AsArray());

			// An empty inbox says so, with nothing to take.
			Assert.True(game.FromMap("MessageButton", "MessageBox"));
			box = Host.Find<MessageBoxManager>();
			Assert.Equal("There are no messages to display.", box.mNoMSG.text);
			Assert.False(box.mGetAllBtnBoxCollider.enabled);
		}
	}

	[Fact]
	public void InviteSendsAFacebookRequestThenLeavesTheInvitedFriendOut()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.FromMap("InviteButton", "Invite"));
			InviteFriendsManager invite = Host.Find<InviteFriendsManager>();
			InviteFriendsListItem[] rows = Rows<InviteFriendsListItem>("mUIGrid", invite);
			// The account file gives three invitable friends.
			Assert.Equal(new[] { "Ana", "Ben", "Cleo" }, rows.Select(r => r.FBFriends.text));

			Host.Tap(rows[0], "InviteButton");
			Assert.StartsWith("Will you send an invitation message", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => UserData.meat == 9000, 30));
			// The server's invite count reaches the client's user data.
			Assert.Equal(1, AppGameData.mInfoUser.total_invite_count);
			Assert.Equal(new[] { "Ben", "Cleo" }, Rows<InviteFriendsListItem>("mUIGrid", invite).Select(r => r.FBFriends.text));

			Assert.True(game.FromMap("InviteButton", "Invite"));
			// Ana is still left out after the screen is rebuilt, so the list comes back without
			// her and not just hidden on the screen.
			Assert.Equal(new[] { "Ben", "Cleo" }, Rows<InviteFriendsListItem>("mUIGrid", Host.Find<InviteFriendsManager>()).Select(r => r.FBFriends.text));
		}
	}

	[Fact]
	public void SettingsMuteAtOnceSaveOnLeavingAndSendOnlyWhatChanged()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.FromMap("SettingButton", "Setting"));
			SettingManager settings = Host.Find<SettingManager>();
			Assert.Equal("GAME VERSION : ", Host.Field<UILabel>(settings, "mVersion").text);

			Host.Field<SettingTogleButton>(settings, "mBGM").Toggle();
			// The BGM toggle mutes the music at once but writes nothing to PlayerPrefs until the
			// screen is left.
			Assert.True(SoundManager.GetInstance().bgm.mute);
			Assert.False(PlayerPrefs.HasKey("BGMSound"));

			// Notifications go off; the gift setting, changed on the server meanwhile, is not sent.
			Host.Field<SettingTogleButton>(settings, "mNotice").Toggle();
			game.Server.User("fb-1001")["allow_gift"] = false;
			Host.Tap(settings, "XButton");
			Assert.True(game.RunTo("Main"));
			// On leaving, the sound settings are saved: BGM off as 0, the other sounds on as 1.
			Assert.Equal(0, PlayerPrefs.GetInt("BGMSound"));
			Assert.Equal(1, PlayerPrefs.GetInt("EtcSound"));
			Assert.False(AppGameData.mInfoUser.notification);
			// The local gift flag follows the server's change instead of being overwritten by the
			// screen's old value, since only notification changed.
			Assert.False(AppGameData.mInfoUser.allow_gift);
			Assert.False((bool)game.Server.User("fb-1001")["notification"]);

			// The links, then logout back to Load.
			Assert.True(game.Open("Setting"));
			settings = Host.Find<SettingManager>();
			foreach (string link in new[] { "ClickFeedback", "ClickTerms", "ClickPrivacy" }) Host.Tap(settings, link);
			// The links open in the order tapped. Terms and privacy sit under the server's
			// address.
			Assert.Equal(new[] { "http://feedback.example/chat", game.Server.BaseUrl + "/agreement", game.Server.BaseUrl + "/privacy" }, Application.OpenedURLs);
			Host.Tap(settings, "ClickLogout");
			Assert.True(game.RunTo("Load"));
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			// Logout ends with a logout request and a return to Load with Facebook logged out.
			Assert.Equal("logout", game.Server.Requests.Last());
		}
	}
}
