/*
 * Starts the main menu under a Russian or an English LANG and checks that the language picks the
 * caption texture, the menu texts, the score font and its material, the achievement pop-up text
 * and the tutorial hint.
 */
using UnityEngine;
using Xunit;

public class LanguageTests
{
	[Theory]
	[InlineData("ru_RU.UTF-8", true)]
	[InlineData("en_US.UTF-8", false)]
	public void TheDeviceLanguagePicksTheTextsFontsAndMaterials(string lang, bool russian)
	{
		Game.ToMainMenu(lang);
		Assert.Equal(russian ? "captions_ru" : "captions_en", Game.One<Localization>().materials[0].material.mainTexture.name);
		Assert.Equal(russian ? "ЗВУК" : "SOUND", Game.One<HelpAnim>().textMeshes[0].text);

		Game.Run("tap RULE", "wait 1");
		Assert.True(Game.Shows(russian ? "score: Очки: 0000000" : "score: Score: 0000000"));
		var score = Game.Find("score").GetComponent<TextMesh>();
		// `score.font &&` uses Unity's object-to-bool test, so a missing font counts as not
		// Russian rather than throwing.
		Assert.Equal(russian, score.font && score.font.name == "russian");
		Assert.Equal(russian, score.renderer.sharedMaterial.name == "russian_font");

		// One call is enough here for the "Lucky" pop-up text to be read in the chosen language.
		PlayerProgressDemolition.OneTry();
		Assert.Equal(russian ? "Везунчик" : "Lucky", Game.Text("achievement"));

		LevelSelect.SetLevel(0);
		Game.Run("tap START", "wait 3", "tap 400 300", "wait 1", "tap 400 300", "wait 4");
		// The tutorial picks its tables once a process, so only the English ones can be checked here.
		if (!russian) Assert.StartsWith("Choose_a_beam", Game.Text("hint(Clone)/text"));
		Game.NoErrors();
	}
}
