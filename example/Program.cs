// Starts the game's server stand-in on a free loopback port, points the game and the Facebook
// stand-in at it and its account file, then runs the game from its first scene (Splash) until the
// stage map is up, printing each scene as it loads, each popup's text, and what the map shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main()
	{
		using (GameServer server = GameServer.Start())
		{
			Environment.SetEnvironmentVariable("GAME_ENDPOINT", server.BaseUrl);
			Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", Path.Combine(AppContext.BaseDirectory, "GameServer", "facebook.json"));
			Host.Setup();
			SceneManager.LoadScene(Host.BuildList[0]);

			string scene = null, popup = null;
			for (int frame = 0; frame < 3000; frame++)
			{
				Host.Frame();
				if (Application.loadedLevelName != scene)
				{
					scene = Application.loadedLevelName;
					Console.WriteLine("scene: " + scene);
				}
				string text = Host.PopupText();
				if (text != null && text != popup)
				{
					Console.WriteLine("popup: " + text);
					if (!Host.RunUntil(() => Host.PopupText() != text, 60))
					{
						Console.WriteLine("stopped on a popup");
						return 1;
					}
				}
				popup = text;
				if (scene == "Main" && Host.Find<MainManager>() != null && Engine.FindAll<MonsterButton>().Count > 0)
				{
					Host.Frames(10);
					PrintMap();
					return 0;
				}
			}
			Console.WriteLine("never reached Main");
			return 1;
		}
	}

	static void PrintMap()
	{
		MainManager main = Host.Find<MainManager>();
		LevelDisplay level = LevelDisplay.mInst;
		Console.WriteLine("level {0}, exp {1}, gems {2}, meat {3}, axes {4}", level.llLevel.text, level.lExp.text, level.lGem.text, level.lMeat.text, main.axeDisplay.label.text);
		Transform group = Host.Field<Transform>(main, "mGroupPic");
		MonsterButton[] stages = Engine.FindAll<MonsterButton>().OrderBy(b => b.IDX).ToArray();
		ILookup<int, string> pictures = Enumerable.Range(0, group.childCount).Select(i => group.GetChild(i).GetComponent<UITexture>()).ToLookup(
			t => stages.OrderBy(b => Vector3.Distance(b.transform.localPosition, t.transform.localPosition)).First().IDX,
			t => t.mainTexture == null ? "(no picture)" : t.mainTexture.name);
		foreach (MonsterButton stage in stages)
		{
			string shown = Host.Field<UISprite>(stage, "mSprite").color.a > 0 ? "open" : "faded";
			Console.WriteLine("stage {0,2}: {1,-5} {2}", stage.IDX + 1, shown, string.Join(" ", pictures[stage.IDX]));
		}
	}
}
