// The host's part of the start: a fresh data folder, the data store from the game's master data,
// the scene builders, then A_Splash stepped frame by frame until the game moves on to B_Registration.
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
		int frame = 0;
		while (frame < MAX_FRAMES && Application.loadedLevelName != "B_Registration") {
			EngineHost.Step();
			frame++;
		}
		Directory.Delete(dataPath, true);

		if (Application.loadedLevelName != "B_Registration") {
			Console.Error.WriteLine("The game did not reach B_Registration (scene: " + Application.loadedLevelName + ").");
			return 1;
		}
		Console.WriteLine("B_Registration is up after " + frame + " frames.");
		return 0;
	}
}
