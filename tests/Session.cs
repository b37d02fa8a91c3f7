using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One test's game: the server stand-in on a free port, the settings pointing the game and the
/// Facebook stand-in at it, and a fresh engine with the host's tables.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly GameServer Server = GameServer.Start();

	public Session()
	{
		Environment.SetEnvironmentVariable("GAME_ENDPOINT", Server.BaseUrl);
		Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", Path.Combine(AppContext.BaseDirectory, "GameServer", "facebook.json"));
		Server.Clock = () => 1000000;
		UnityEngine.Random.InitState(7);
		AppGameData.GUEST_LOGIN = false;
		Host.Setup();
	}

	public void Dispose()
	{
		Server.Dispose();
		// What the game's scripts threw while the engine ran them fails the test too.
		Xunit.Assert.Empty(Engine.Errors);
	}

	/// <summary>Starts the game from its first scene and runs it until the scene's own Start ran.</summary>
	public bool Start(string _until = "Main")
	{
		SceneManager.LoadScene(Host.BuildList[0]);
		return RunTo(_until);
	}

	public bool RunTo(string _scene)
	{
		return Host.RunUntil(() => Application.loadedLevelName == _scene && Time.frameCount > Loaded);
	}

	/// <summary>Loads a scene as the game would and runs it until its Start ran.</summary>
	public bool Open(string _scene)
	{
		SceneManager.LoadScene(_scene);
		return RunTo(_scene);
	}

	int Loaded
	{
		get
		{
			if (Application.loadedLevelName != mScene)
			{
				mScene = Application.loadedLevelName;
				mLoadedAt = Time.frameCount;
			}
			return mLoadedAt;
		}
	}

	string mScene;
	int mLoadedAt;

	/// <summary>Taps a button of the stage map, opening the map first when elsewhere, and runs to its screen.</summary>
	public bool FromMap(string _button, string _scene)
	{
		if (Application.loadedLevelName != "Main") Xunit.Assert.True(Open("Main"));
		Host.Tap(Host.Find<MainManager>(), _button);
		return RunTo(_scene);
	}

	/// <summary>Signs in and opens the item shop.</summary>
	public ItemShopManager OpenItemShop()
	{
		Xunit.Assert.True(Start());
		Xunit.Assert.True(Open("ItemShop"));
		return Host.Find<ItemShopManager>();
	}

	/// <summary>Starts a round from the item shop, as its start button does.</summary>
	public StoneManager EnterRound()
	{
		Host.Tap(OpenItemShop(), "StartGame");
		Xunit.Assert.True(RunTo("Game"));
		return StoneManager.GetInstance();
	}

	/// <summary>Runs the round until the board takes input.</summary>
	public static void WaitInput(StoneManager _board)
	{
		Xunit.Assert.True(Host.RunUntil(() => _board.State == GAME_STATE.WAIT_INPUT, 600));
	}

	/// <summary>Runs until a popup shows another text than _shown, and returns it (null when none did).</summary>
	public string WaitPopup(string _shown = null)
	{
		Host.RunUntil(() => Host.PopupText() != null && Host.PopupText() != _shown, 300);
		return Host.PopupText();
	}

	public void ClickPopup(string _button = "ClickOK")
	{
		Host.Tap(Host.Find<Popup>(), _button);
	}
}
