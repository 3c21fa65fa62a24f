using System;
using System.IO;
using Xunit;

// The local config (login mode and account) that the boot (job 1) reads back.
public class ConfigTests : IDisposable {
	string dir = Path.Combine(Path.GetTempPath(), "baccarat-config-" + Guid.NewGuid().ToString("N"));
	string before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");

	public ConfigTests() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
	}

	public void Dispose() {
		Config.loginMode = Config.CONFIG_LOGIN_MODE_UNPLAYED;
		Config.localUserName = Config.localPassword = Config.localEmail = string.Empty;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", before);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void SavedConfigLoadsBackInAFreshFolder() {
		Config.loginMode = Config.CONFIG_LOGIN_MODE_REGUSER;
		Config.localUserName = "たろう";
		Config.localPassword = "secret1";
		Config.localEmail = "taro@example.com";
		Config.SaveConfig();

		Config.loginMode = Config.CONFIG_LOGIN_MODE_UNPLAYED;
		Config.localUserName = Config.localPassword = Config.localEmail = string.Empty;
		Config.LoadConfig();

		Assert.Equal(Config.CONFIG_LOGIN_MODE_REGUSER, Config.loginMode);
		Assert.Equal("たろう", Config.localUserName);
		Assert.Equal("secret1", Config.localPassword);
		Assert.Equal("taro@example.com", Config.localEmail);
	}
}
