using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests
{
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
			MonsterButton stage4 = Engine.FindAll<MonsterButton>().Single(b => b.IDX == 3);
			Host.Tap(stage4, "ClickMonster");
			Assert.True(game.RunTo("Ranking"));

			// Theo is on stage 2, so only the player and the three friends on stage 4 are ranked.
			GameRankItem[] rows = Rows<GameRankItem>("mUIGrid", Host.Find<HunterRanking>());
			Assert.Equal(new[] { "Mina", "Hunter", "Jun", "Sora" }, rows.Select(r => r.lName.text));
			Assert.Equal(new[] { "12,400", "9,000", "7,600", "NO SCORE" }, rows.Select(r => r.lScore.text));
			Assert.Equal(new[] { "ranking_medal01", "4" }, new[] { rows[0].sRank.spriteName, rows[3].lRank.text });
			Host.Frames(5);
			Assert.Equal("fb-1001", rows[1].tPic.mainTexture.name);

			// On stage 2 the player, now on stage 4, is left out though a score is recorded there.
			Assert.True(game.Open("Main"));
			Host.Tap(Engine.FindAll<MonsterButton>().Single(b => b.IDX == 1), "ClickMonster");
			Assert.True(game.RunTo("Ranking"));
			Assert.Equal(new[] { "Theo" }, Rows<GameRankItem>("mUIGrid", Host.Find<HunterRanking>()).Select(r => r.lName.text));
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
			Assert.Equal(new[] { "Mina", "Jun", "Theo" }, rows.Select(r => r.lName.text));
			rows[0].SendGift();
			Assert.Equal("Will you send an AXE to your friend?", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => Host.Field<UISprite>(rows[0], "mSendBtn").spriteName == "send_bt_off", 30));
			Assert.False(Host.Field<BoxCollider>(rows[0], "mBtnCol").enabled);
			Assert.Contains(game.Server.User("fb-1002")["inbox"].AsArray(), g => (string)g["from_user_id"] == "fb-1001" && (string)g["type"] == "life");

			// A friend who stopped taking gifts meanwhile: the server's refusal is shown as it says.
			game.Server.User("fb-1003")["allow_gift"] = false;
			rows[1].SendGift();
			game.ClickPopup();
			Assert.Equal("This friend takes no gifts", game.WaitPopup("Will you send an AXE to your friend?"));
			game.ClickPopup();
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
			Assert.Equal(new[] { "Mina", "Administrator" }, rows.Select(r => r.mUserName.text));
			Assert.Equal(new[] { "axe", "meat" }, rows.Select(r => r.mGiftIcon.spriteName));

			Host.Tap(rows[0], "ClickOK");
			Assert.True(Host.RunUntil(() => UserData.axe == 6, 30));
			Assert.Equal(new[] { "Administrator" }, Rows<MessageItem>("mUIGrid", box).Select(r => r.mUserName.text));

			Host.Tap(box, "ClickGetAll");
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
			Assert.Equal(new[] { "Ana", "Ben", "Cleo" }, rows.Select(r => r.FBFriends.text));

			Host.Tap(rows[0], "InviteButton");
			Assert.StartsWith("Will you send an invitation message", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => UserData.meat == 9000, 30));
			Assert.Equal(1, AppGameData.mInfoUser.total_invite_count);
			Assert.Equal(new[] { "Ben", "Cleo" }, Rows<InviteFriendsListItem>("mUIGrid", invite).Select(r => r.FBFriends.text));

			Assert.True(game.FromMap("InviteButton", "Invite"));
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
			Assert.True(SoundManager.GetInstance().bgm.mute);
			Assert.False(PlayerPrefs.HasKey("BGMSound"));

			// Notifications go off; the gift setting, changed on the server meanwhile, is not sent.
			Host.Field<SettingTogleButton>(settings, "mNotice").Toggle();
			game.Server.User("fb-1001")["allow_gift"] = false;
			Host.Tap(settings, "XButton");
			Assert.True(game.RunTo("Main"));
			Assert.Equal(0, PlayerPrefs.GetInt("BGMSound"));
			Assert.Equal(1, PlayerPrefs.GetInt("EtcSound"));
			Assert.False(AppGameData.mInfoUser.notification);
			Assert.False(AppGameData.mInfoUser.allow_gift);
			Assert.False((bool)game.Server.User("fb-1001")["notification"]);

			// The links, then logout back to Load.
			Assert.True(game.Open("Setting"));
			settings = Host.Find<SettingManager>();
			foreach (string link in new[] { "ClickFeedback", "ClickTerms", "ClickPrivacy" }) Host.Tap(settings, link);
			Assert.Equal(new[] { "http://feedback.example/chat", game.Server.BaseUrl + "/agreement", game.Server.BaseUrl + "/privacy" }, Application.OpenedURLs);
			Host.Tap(settings, "ClickLogout");
			Assert.True(game.RunTo("Load"));
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.Equal("logout", game.Server.Requests.Last());
		}
	}
}
