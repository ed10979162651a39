using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
	[Fact]
	public void J01_boot_shows_the_title_menu()
	{
		boot();
		string s = screen();
		Assert.Contains("audio: play menuBgm", all);
		Assert.Contains("button Play", s);
		Assert.Contains("label Coins: \"0\"", s);
		Assert.Contains("sprite HeroRed (hero_red_", s);
	}
}
