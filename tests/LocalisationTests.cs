/*
 * Tests the localisation service on a fresh engine. It starts on English, and after a language
 * switch the choice is stored in PlayerPrefs and read back on a later start that reuses the same
 * data folder. GetText wraps unknown keys in asterisks, turns an escaped backslash-n into a
 * newline and fills named [[...]] parameters.
 */
using DalviTec;
using UnityEngine;
using Xunit;

public class LocalisationTests
{
	/// <summary>
	/// Builds the project context, resolves the service from its container and runs up to 600
	/// frames until Ready triggers. It must follow Fresh or UseData, so that each call gets a new
	/// engine.
	/// </summary>
	private static LocalisationService StartServices()
	{
		Host.CreateProjectContext();
		var localisation = TestEngine.Resolve<LocalisationService>();
		Assert.True(Engine.RunUntil(() => localisation.Ready.Triggered, 600), "LocalisationService never became Ready");
		return localisation;
	}

	[Fact]
	public void SetLanguageSwitchesStoresAndIsLoadedOnTheNextStart()
	{
		string data = TestEngine.Fresh();
		var localisation = StartServices();
		Assert.Equal(NMSystemLanguage.English, localisation.CurrentLanguage);
		Assert.Equal("Achievement Earned", localisation.GetText("achievement_earned"));

		localisation.SetLanguage(NMSystemLanguage.French);
		Assert.Equal(NMSystemLanguage.French, localisation.CurrentLanguage);
		Assert.Equal((int)NMSystemLanguage.French, PlayerPrefs.GetInt("current_language"));

		// Resets the engine but keeps the data folder, so the second start reads the stored
		// language from PlayerPrefs.
		TestEngine.UseData(data);
		localisation = StartServices();
		Assert.Equal(NMSystemLanguage.French, localisation.CurrentLanguage);
		Assert.Equal("Achievement Earned", localisation.GetText("achievement_earned"));
	}

	[Fact]
	public void GetTextMarksMissingKeysAndFillsNewlinesAndParams()
	{
		TestEngine.Fresh();
		var localisation = StartServices();
		// The C# literal holds a backslash and an n as two characters, which GetText must turn
		// into a real newline.
		localisation.m_currentLanguage.m_dictionary["test_lines"] = "Round [[n]] of [[max]]\\nPlayer [[n]]";

		Assert.Equal("*no_such_key*", localisation.GetText("no_such_key"));
		Assert.Equal("Round [[n]] of [[max]]\nPlayer [[n]]", localisation.GetText("test_lines"));
		// Each parameter replaces every copy of its token, so both [[n]] become 2.
		Assert.Equal("Round 2 of 5\nPlayer 2", localisation.GetText("test_lines", new LocaleParam("n", 2), new LocaleParam("max", 5)));
	}
}
