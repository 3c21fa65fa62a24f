using Xunit;

// The local config (login mode and account) that the boot (job 1) reads back.
public class ConfigTests : GameTest {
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
