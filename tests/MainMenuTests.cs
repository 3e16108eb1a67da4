using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void IntroStartsThemeAndOpensBackgroundAfterTwoSeconds()
		{
			using (Session s = new Session("MainMenu")) {
				string before = s.Do("wait 1", "tap MenuPrincipal");
				Assert.Contains("audio: PlayMusicPlaylist GrimWarTheme", s.Output);
				Assert.Contains("MenuPrincipal selects nothing", before);
				s.Do("wait 1.1", "tap MenuPrincipal");
				Assert.Equal(3f, UnityEngine.Time.timeScale);
			}
		}
	}
}
