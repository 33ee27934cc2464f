using UnityEngine;
using Xunit;

public class MenuTests : MenuScene
{
	[Fact]
	public void Start_Level_and_Back_walk_the_menu_layers_behind_the_fade_and_Escape_opens_the_quit_popup()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		Frames(100);
		Assert.True(Shown("Main_UI"));
		Assert.False(Shown("Select_UI"));

		Click(ui, "Main_UI/Start_Button");
		Escape();
		Frames(40);
		Assert.True(Shown("Select_UI"));
		Assert.False(Shown("Main_UI"));

		Click(ui, "Select_UI/Level_1");
		Frames(40);
		Assert.True(Shown("Shark_UI"));
		Assert.False(Shown("Select_UI"));

		Click(ui, "Back_Button");
		Frames(40);
		Assert.True(Shown("Select_UI"));
		Escape();
		Frames(40);
		Assert.True(Shown("Main_UI"));
		Assert.False(Shown("Back_Button"));
		Assert.True(Shown("DailyLogin_Popup"));

		Escape();
		Assert.False(Shown("DailyLogin_Popup"));
		Escape();
		Assert.True(Shown("Quit_PopUp"));
		Assert.True(Shown("Main_UI"));
		Click(ui, "Quit_PopUp/Down/No_Button");
		Assert.False(Shown("Quit_PopUp"));
	}
}
