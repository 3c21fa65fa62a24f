// The host's part of the start: a fresh data folder, the data store from the game's master data,
// the scene builders, then A_Splash stepped frame by frame and the short session a player would play.
using System;
using System.IO;
using NCMB;
using UnityEngine;

public static partial class Program {
	const int MAX_FRAMES = 600;

	public static int Main(string[] args) {
		string dataPath = Path.Combine(Path.GetTempPath(), "baccarat3d-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		NCMBStore.Load(AppContext.BaseDirectory + "NCMBMaster.json");
		Scenes.RegisterAll();

		Application.LoadLevel("A_Splash");
		bool played = Reach("B_Registration") && GuestPlay() && QuickSeat() && PlayRound() && OpenRanking();
		Directory.Delete(dataPath, true);
		return played ? 0 : 1;
	}

	// Steps frames until the scene is up; says so, or that it did not get there.
	static bool Reach(string scene) {
		int frame = 0;
		while (frame < MAX_FRAMES && Application.loadedLevelName != scene) {
			EngineHost.Step();
			frame++;
		}
		if (Application.loadedLevelName != scene) {
			Console.Error.WriteLine("The game did not reach " + scene + " (scene: " + Application.loadedLevelName + ").");
			return false;
		}
		Console.WriteLine(scene + " is up after " + frame + " frames.");
		return true;
	}
}
