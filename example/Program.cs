// Starts the game from its first scene (Splash) and runs frames until the stage map is up,
// printing each scene as it loads and each popup's text.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main()
	{
		Host.Setup();
		SceneManager.LoadScene(Host.BuildList[0]);

		string scene = null, popup = null;
		for (int frame = 0; frame < 3000; frame++)
		{
			Engine.Frame();
			if (Application.loadedLevelName != scene)
			{
				scene = Application.loadedLevelName;
				Console.WriteLine("scene: " + scene);
			}
			string text = Host.PopupText();
			if (text != popup && text != null) Console.WriteLine("popup: " + text);
			popup = text;
			if (popup != null && Engine.RunUntil(() => Host.PopupText() == null, 30) == false)
			{
				Console.WriteLine("stopped on a popup");
				return 1;
			}
			if (scene == "Main" && Host.Find<MainManager>() != null && Time.frameCount > 1)
			{
				return 0;
			}
		}
		Console.WriteLine("never reached Main");
		return 1;
	}
}
