/*
 * Checks the stage map as the game starts against the session's server. The first test checks the
 * stage buttons' fading by progress, the friends' pictures, the level and axe figures, each
 * button's screen and the request order, and the quit popup behind Escape. The second test sets
 * the server's axe count and refill time, then checks how many axes have come back and how the
 * countdown turns into a count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void StageMapShowsTheStagesPicturesAndFiguresAndItsButtonsReachTheirScreens()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			MainManager main = Host.Find<MainManager>();

			MonsterButton[] stages = Engine.FindAll<MonsterButton>().OrderBy(b => b.IDX).ToArray();
			Assert.Equal(Enumerable.Range(0, 20), stages.Select(s => s.IDX));
			// Buttons with IDX below UserData.stage show fully; the rest are fully transparent.
			Assert.All(stages, s => Assert.Equal(s.IDX < UserData.stage ? 1f : 0f, Host.Field<UISprite>(s, "mSprite").color.a));

			// Stage 2 has one friend; stage 4 has the player and three friends, of whom the first two
			// are drawn behind the player.
			Host.Frames(5);
			Transform pictures = Host.Field<Transform>(main, "mGroupPic");
			Assert.Equal(new[] { "fb-1005", "fb-1003", "fb-1002", "fb-1001" },
				Enumerable.Range(0, pictures.childCount).Select(i => pictures.GetChild(i).GetComponent<UITexture>().mainTexture.name));

			LevelDisplay level = LevelDisplay.mInst;
			// Level, experience percent, gems and meat; meat uses a thousands separator, so 8000
			// reads "8,000".
			Assert.Equal(new[] { "3", "53%", "100", "8,000" }, new[] { level.llLevel.text, level.lExp.text, level.lGem.text, level.lMeat.text });
			Assert.Equal("5", main.axeDisplay.label.text);

			string[] buttons = { "SendAxeButton", "HelpFriends", "MessageButton", "MessageBox", "InviteButton", "Invite",
				"ReadyButton", "ItemShop", "ShopButton", "WeaponShop", "SettingButton", "Setting" };
			// The array holds pairs: a map button, then the scene it must open. The button's name
			// is the assert message, so a failure says which button.
			for (int i = 0; i < buttons.Length; i += 2)
			{
				Assert.True(game.FromMap(buttons[i], buttons[i + 1]), buttons[i]);
			}
			// Skip(5) passes over the requests made while starting; the next four must come in
			// this order as the screens open.
			Assert.Equal(new[] { "game_friends", "rank", "inbox", "invited_friends" }, game.Server.Requests.Skip(5).Take(4));

			Assert.True(game.Open("Main"));
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame();
			// On Main, Escape asks before quitting; confirming only sets the stub's QuitCalled.
			Assert.Equal("Do you want to end the game?", Host.PopupText());
			game.ClickPopup();
			Assert.True(Application.QuitCalled);
		}
	}

	[Fact]
	public void AxesComeBackOneEachCooltimeAndTheMapShowsThem()
	{
		using (Session game = new Session())
		{
			game.Server.User("fb-1001")["life"] = 2;
			// Two axes on the server, with the refill clock started 1790 s before the server's
			// time.
			game.Server.User("fb-1001")["life_update_at"] = 1000000 - 1790;
			Assert.True(game.Start());
			Game.AxeDisplay axes = Host.Find<MainManager>().axeDisplay;

			// 1790 s at 600 s an axe: two came back, the next in 10 s.
			Assert.Equal(4, AxeTimer.Count);
			Assert.Equal("0:10", axes.label.text);
			// Four of the axe images are active, one per axe.
			Assert.Equal(4, axes.axeImgs.Count(a => a.gameObject.activeSelf));

			// At 30 frames a second, 330 frames are 11 s, past the 10 s left, so the fifth axe
			// comes back. At five the label shows the count instead of a timer.
			Host.Frames(11 * 30);
			Assert.Equal(5, AxeTimer.Count);
			Assert.Equal("5", axes.label.text);
			Assert.Equal(5, axes.axeImgs.Count(a => a.gameObject.activeSelf));
		}
	}
}
