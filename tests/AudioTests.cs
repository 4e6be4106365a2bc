/*
 * Drives the music and sound-effect services from a fresh start. Pause-menu volume changes must
 * reach both mixers and PlayerPrefs and be read back by a second start on the same data folder.
 * Tracks must switch, and effects must play on a pooled set of sources routed to the SFX mixer.
 * Stopping an effect fades its sources out. StartServices builds the project context and runs
 * frames until both services are Ready, and every test begins from TestEngine.Fresh, so no state
 * carries over between tests.
 */
using System.Linq;
using CatGame.Scripts.Audio;
using Shared.Scripts.Services;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Zenject;

public class AudioTests
{
	private static (MusicService, CatSFXService) StartServices()
	{
		Host.CreateProjectContext();
		var music = TestEngine.Resolve<MusicService>();
		var sfx = TestEngine.Resolve<CatSFXService>();
		Assert.True(Engine.RunUntil(() => music.Ready.Triggered && sfx.Ready.Triggered, 600), "the audio services never became Ready");
		return (music, sfx);
	}

	private static float MasterVolume(string mixer)
	{
		Assert.True(TestEngine.Resolve<AssetBundleService>().LoadAsset<AudioMixer>("audio", mixer).GetFloat("masterVolume", out float value));
		return value;
	}

	private static AudioSource[] Sources(string objectName)
	{
		return Object.FindObjectsOfType<AudioSource>().Where(s => s.gameObject.name == objectName).ToArray();
	}

	[Fact]
	public void VolumeControlsSetBothMixersAndPrefsAndTheNextStartReadsThemBack()
	{
		string data = TestEngine.Fresh();
		var (music, sfx) = StartServices();
		var template = new GameObject("PauseMenu");
		template.SetActive(false);
		template.AddComponent<PauseMenuUI>();
		// The container instantiates a copy of the inactive template, so the PauseMenuUI it
		// returns has its injected services.
		var pauseMenu = ProjectContext.Instance.Container.InstantiatePrefab(template, null).GetComponent<PauseMenuUI>();

		pauseMenu.ChangeMusicVolume(0.9f);
		pauseMenu.ChangeFXVolume(0f);
		// A slider value of 0.9 reads back as 15 on the music mixer and 0 as -80 on the SFX mixer,
		// compared to three decimal places.
		Assert.Equal(15f, MasterVolume("MusicMixer"), 3);
		Assert.Equal(-80f, MasterVolume("SFXMixer"), 3);
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("music_volume"));
		// The 0.5 default would show if nothing had been stored, so reading 0 proves the write
		// happened.
		Assert.Equal(0f, PlayerPrefs.GetFloat("sfx_volume", 0.5f));

		// Same data folder: the second start must load the saved volumes from PlayerPrefs and
		// apply them to the mixers again.
		TestEngine.UseData(data);
		(music, sfx) = StartServices();
		Assert.Equal(0.9f, music.CurrentVolume);
		Assert.Equal(0f, sfx.CurrentVolume);
		Assert.Equal(15f, MasterVolume("MusicMixer"), 3);
		Assert.Equal(-80f, MasterVolume("SFXMixer"), 3);
	}

	[Fact]
	public void PlayTrackSwitchesTracksAndPlayEffectPlaysClipsOnPooledSources()
	{
		TestEngine.Fresh();
		var (music, sfx) = StartServices();
		// Each track is one instantiated clone with its own AudioSource; Single fails if either
		// was built twice.
		var title = Sources("title(Clone)").Single();
		var ingame = Sources("ingame(Clone)").Single();
		Assert.Equal("music_title", title.clip.name);
		Assert.Equal("music_ingame", ingame.clip.name);

		music.PlayTrack(MusicService.Track.Title);
		Assert.True(title.isPlaying && !ingame.isPlaying);
		music.PlayTrack(MusicService.Track.Ingame);
		Assert.True(!title.isPlaying && ingame.isPlaying);

		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CardDraw);
		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CatAssignedFood);
		// Two frames pass before the pool is read for playing sources.
		Engine.RunFrame();
		Engine.RunFrame();
		var pool = Sources("SFXAudioSources");
		// CatAssignedFood plays the clip named sfx_CatPositive; the names are sorted, so the order
		// the two effects started does not matter.
		Assert.Equal(new[] { "sfx_CardDraw", "sfx_CatPositive" }, pool.Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n));
		var sfxGroup = TestEngine.Resolve<AssetBundleService>().LoadAsset<AudioMixer>("audio", "SFXMixer").FindMatchingGroups("Master")[0];
		Assert.All(pool, s => Assert.Same(sfxGroup, s.outputAudioMixerGroup));

		// Once both clips end, the next effect reuses the pool: it still holds two sources, with
		// only one playing.
		Assert.True(Engine.RunUntil(() => pool.All(s => !s.isPlaying), 120));
		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect);
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.Equal(2, Sources("SFXAudioSources").Length);
		Assert.Equal("sfx_MenuSelect", Sources("SFXAudioSources").Single(s => s.isPlaying).clip.name);
	}

	private static CatSFXRepo Repo()
	{
		return TestEngine.Resolve<AssetBundleService>().LoadAsset<GameObject>("audio", "SFXRepo").GetComponent<CatSFXRepo>();
	}

	[Fact]
	public void StopEffectSkipsALayerMissingFromTheRepoAndFadesOutTheOthers()
	{
		TestEngine.Fresh();
		var (_, sfx) = StartServices();
		// A repo whose AchievementFill layers a raw effect that the repo lacks.
		var rawEffects = (System.Collections.IDictionary)typeof(Shared.Scripts.Audio.SFXRepo<CatSFXRepo.EventSoundEffect, CatSFXRepo.RawSoundEffect>)
			.GetField("_rawEffects", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Repo());
		// Reflection reaches the repo's private raw-effect table; removing ShortPing leaves
		// AchievementFill layering one effect the repo lacks and one it has.
		rawEffects.Remove(CatSFXRepo.RawSoundEffect.ShortPing);
		Repo().GetEffect(CatSFXRepo.EventSoundEffect.AchievementFill).layeredEffects = new[] { CatSFXRepo.RawSoundEffect.ShortPing, CatSFXRepo.RawSoundEffect.AchievementFill };
		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.AchievementFill);
		Engine.RunFrame();
		Engine.RunFrame();
		var source = Sources("SFXAudioSources").Single(s => s.isPlaying);

		sfx.StopEffect(CatSFXRepo.EventSoundEffect.AchievementFill);
		// A single 0.25 s frame outlasts the fade, so the remaining layer has stopped.
		Engine.RunFrame(0.25f);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void ASourceReusedWhileItsFadeRunsPlaysTheNewClipToItsEnd()
	{
		TestEngine.Fresh();
		var (_, sfx) = StartServices();
		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CardDraw);
		Engine.RunFrame(0.01f);
		Engine.RunFrame(0.01f);
		var source = Sources("SFXAudioSources").Single();
		Engine.RunFrame(0.4f);

		// The 0.2 s fade outlives the 0.5 s clip; the next effect reuses the source before the fade ends.
		sfx.StopEffect(CatSFXRepo.EventSoundEffect.CardDraw);
		Engine.RunFrame(0.1f);
		// 0.42 s in, plus 0.1 s, passes the clip's 0.5 s end, so the source has stopped while its
		// fade still has time left.
		Assert.False(source.isPlaying);
		sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect);
		Engine.RunFrame(0.01f);
		Engine.RunFrame(0.01f);
		Engine.RunFrame(0.15f);
		Assert.Equal("sfx_MenuSelect", Sources("SFXAudioSources").Single().clip.name);
		Assert.True(source.isPlaying);
		// The reused source must still be playing the new clip at full volume, not at a level left
		// by the interrupted fade.
		Assert.Equal(1f, source.volume);
	}
}
