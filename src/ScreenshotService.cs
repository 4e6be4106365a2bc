using DalviTec;
using Shared.Scripts;
using CatGame.Scripts.Audio;
using System.Collections;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Developer tool that saves one screenshot for each target resolution and supported language while
/// the game is paused.
/// </summary>
public class ScreenshotService : AsyncService, ITickable
{
	[Inject] private LocalisationService _localisation;
	[Inject] private CoroutineRunner _runner;

	private bool screenshotInProgress;

	// ipad: 2048x2732
	// 5.5 inch: 1242x2208
	private Vector2Int[] _targetResolutions = new Vector2Int[] {
		new Vector2Int(1242, 2208),
		new Vector2Int(2048, 2732),
		new Vector2Int(1124, 2436),
	};

	// The game can wipe the UI if it takes a screenshot at full resolution.  Taking a smaller sreenshot then scaling it will
	// result in a better quality screenshot
	private int _scale = 2;

	private string _rootPath = Application.dataPath + "/../Screenshots";

	protected override IEnumerator LoadRoutine() {
		yield return null;
	}

	public void Tick() {
		// The in-progress flag blocks a second capture until the current one has finished.
		if (Input.GetButtonDown("Tools_Screenshot") && !screenshotInProgress) {
			_runner.Run(TakeScreenshot());
		}
	}

	IEnumerator TakeScreenshot() {
		Debug.Log("== Capturing Screenshot ==");
		screenshotInProgress = true;

		//stop the game to prevent effects from playing
		Time.timeScale = 0;

		List<NMSystemLanguage> languages = LocalisationService.GetSupportedLanguages();

		foreach(Vector2Int screenRes in _targetResolutions) {
			// The capture is rendered at half size and then upscaled by _scale; for example
			// 1242x2208 renders at 621x1104.
			yield return UIUtils.SetScreenResolution(screenRes.x / _scale, screenRes.y / _scale);

			foreach(NMSystemLanguage language in languages) {
				_localisation.SetLanguage(language);
				// Three frames are waited so the UI can redraw in the new language before the
				// capture is taken.
				yield return new WaitForFrames(3);

				string filePath = GetFilePath(_rootPath, screenRes, language);
				ScreenCapture.CaptureScreenshot(filePath, _scale);
				Debug.Log($"Saved screenshot to: {filePath}");
			}
		}

		//unpause the game by resetting time scale
		Time.timeScale = 1;

		screenshotInProgress = false;
	}

	private static string GetFilePath(string rootPath, Vector2 screenRes, NMSystemLanguage language) {
		string directory = $"{rootPath}/{language}/{screenRes.x}x{screenRes.y}";
		int existingFileCount = 0;
		if(!Directory.Exists(directory)) {
			Directory.CreateDirectory(directory);
		}
		else {
			// Counting the files already in the folder gives the next number; a number still taken
			// (after an earlier capture was deleted) is stepped past, so new captures never
			// overwrite old ones.
			existingFileCount = Directory.GetFiles(directory, "*", SearchOption.TopDirectoryOnly).Length;
		}
		string filename;
		do {
			filename = $"{Application.productName}_{language}_{screenRes.x}x{screenRes.y} - {++existingFileCount}.png";
		} while(File.Exists($"{directory}/{filename}"));
		return $"{directory}/{filename}";
	}
}
