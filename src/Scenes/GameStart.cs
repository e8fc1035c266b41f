/*
 * The start: what the player's build settings and first scene did. Registers the scene builders, installs the
 * tk2d input, points the backend client at GAME_SERVER_URL and loads "Main".
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace GameScenes
{
	public static class GameStart
	{
		public static void Boot()
		{
			Scenes.Register("Main", MainScene.Build);
			Scenes.Register("Castle", CastleScene.Build);
			Scenes.Register("AudioScene_Mobile", CastleScene.BuildAudio);
			Tk2dInput.Install();
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (!string.IsNullOrEmpty(url))
				BradenexGameObject.ServerUrl = url;
			SceneManager.LoadScene("Main");
		}
	}
}
