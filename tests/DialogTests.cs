/*
 * Tests of the earned achievements dialog, the desktop game mode dialog and the dialog size clamp
 * on the test engine with the program's services running. StartServices resets the engine, builds
 * the project context and waits until achievements load and the cloud ETag kept in PlayerPrefs
 * changes. EarnedDialog builds the dialog inactive, fills its serialized fields by reflection,
 * injects it through the project container and activates it; Run drives RunDialog from another
 * coroutine and reports its end through a captured flag. The dialog tests run the same dialog
 * twice to check the second run behaves like the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CatGame.Scenes.Dialogs;
using DragonBones;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Achievements;
using Shared.Scripts.UI;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// Tests in one xUnit collection run one after another, so these do not overlap with others sharing
/// PlayerPrefs and engine state.
/// </summary>
[Collection("nbs")]
public class DialogTests
{
	// Frames are not paced while the server answers in wall-clock time: waits for a reply allow many frames.
	private const int Frames = 200000;

	/// <summary>What the scene would hold: every empty serialized field of the game's own classes gets a child object
	/// (with the field's component, itself filled the same way), and every empty array an empty one.</summary>
	private static void Fill(Component component)
	{
		// Walks from the concrete type up its bases and stops at the first type outside the game's
		// assembly, so engine base classes are left alone; DeclaredOnly visits each field once.
		for (var type = component.GetType(); type != null && type.Assembly == typeof(SceneRoot).Assembly; type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Fields already set before the call, such as _rosetteAnimations, are kept; a
				// dictionary or other type that is neither array nor component is skipped.
				if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null)
					continue;
				if (field.FieldType.IsArray)
					field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				else if (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))
				{
					// The child is named after the field and keeps local placement under the
					// component.
					var child = new GameObject(field.Name);
					child.transform.SetParent(component.transform, false);
					if (field.FieldType == typeof(GameObject))
						field.SetValue(component, child);
					else
					{
						var added = child.AddComponent(field.FieldType);
						Fill(added);
						field.SetValue(component, added);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the saved string is empty or holds no achievements ETag.
	/// </summary>
	private static string CloudEtag()
	{
		var etags = PlayerPrefs.GetString("nbs_cloudsave_etags", "");
		return etags == "" ? null : (string)JObject.Parse(etags)["achievements"]?["ETag"];
	}

	/// <summary>The program's services, run until achievements are loaded and the start's cloud sync came back.</summary>
	private static void StartServices()
	{
		TestEngine.Fresh();
		// Taken before the services start; the wait below ends only once the startup sync stores a
		// different ETag, e.g. null before a first run and any string after.
		var etag = CloudEtag();
		Host.FillSceneTable();
		Host.CreateProjectContext();
		var achievements = TestEngine.Resolve<AchievementService>();
		Assert.True(Engine.RunUntil(() => achievements.Ready.Triggered && CloudEtag() != etag, Frames), "achievements did not load and sync");
	}

	/// <summary>The earned achievements dialog as its scene holds it, injected; one achievement newly earned, which
	/// shows as a rosette when asked.</summary>
	private static EarnedAchievementsDialog EarnedDialog(bool rosette)
	{
		StartServices();
		var achievements = TestEngine.Resolve<AchievementService>();
		var earned = achievements.GetAchievement("costumes_for_cats");
		earned.currentState.Data.IsComplete = true;
		var root = new GameObject("EarnedAchievementsDialog");
		// Kept inactive until injected so the dialog does not start on unfilled fields.
		root.SetActive(false);
		root.AddComponent<CanvasGroup>();
		var dialog = root.AddComponent<EarnedAchievementsDialog>();
		var rosettes = new Dictionary<string, UnityArmatureComponent>();
		if (rosette)
		{
			var armature = new GameObject("Rosette");
			armature.transform.SetParent(root.transform, false);
			// Keyed by the achievement id; without a rosette the dictionary stays empty.
			rosettes[earned.currentState.achievementID] = armature.AddComponent<UnityArmatureComponent>();
		}
		Host.SetField(dialog, "_rosetteAnimations", rosettes);
		Fill(dialog);
		// Calls the container's non-public InjectGameObject by reflection so every component under
		// root is injected as its scene would be.
		typeof(DiContainer).GetMethod("InjectGameObject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ProjectContext.Instance.Container, new object[] { root });
		root.SetActive(true);
		return dialog;
	}

	/// <summary>Runs the dialog as its scene does (on another object's coroutine); the flag is set when it returns.</summary>
	private static Func<bool> Run(EarnedAchievementsDialog dialog)
	{
		var done = false;
		IEnumerator Routine()
		{
			yield return dialog.RunDialog();
			done = true;
		}
		TestEngine.Resolve<CoroutineRunner>().Run(Routine());
		return () => done;
	}

	/// <summary>
	/// Reads a private field by name; a wrong name makes GetField return null and the call throw.
	/// </summary>
	private static T Get<T>(EarnedAchievementsDialog dialog, string name) =>
		(T)typeof(EarnedAchievementsDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);

	[Fact]
	public void TheEarnedListShownASecondTimeIsVisibleHoldsOnlyTheNewEntriesAndWaitsForThePlayer()
	{
		var dialog = EarnedDialog(false);
		var panel = Get<CanvasGroup>(dialog, "_dialogPanel").gameObject;
		var done = Run(dialog);
		Assert.True(Engine.RunUntil(() => panel.activeSelf, 600), "the list did not show");
		dialog.CloseDialog();
		Assert.True(Engine.RunUntil(done, 600), "the first run did not end");

		done = Run(dialog);
		Assert.Equal(1f, dialog.GetComponent<CanvasGroup>().alpha);
		Assert.True(Engine.RunUntil(() => panel.activeSelf, 600), "the list did not show again");
		Engine.RunFrame();  // the earlier entries' Destroy takes effect at the end of the frame
		// Exactly one entry means the first run's entries were removed rather than added to.
		Assert.Single(Get<RectTransform>(dialog, "_earnedAchievementsList").GetComponentsInChildren<EarnedAchievementEntry>());
		// False here means the run did not end within 600 frames: it is still waiting for the
		// player.
		Assert.False(Engine.RunUntil(done, 600), "the second run closed without the player");
	}

	[Fact]
	public void ARosetteShownASecondTimeZoomsInAndWaitsForThePlayer()
	{
		var dialog = EarnedDialog(true);
		var rosette = dialog.GetComponentInChildren<UnityArmatureComponent>(true).gameObject;
		var button = Get<RectTransform>(dialog, "_rosetteContinueButton");
		var done = Run(dialog);
		Assert.True(Engine.RunUntil(() => button.gameObject.activeSelf, 600), "the continue button did not show");
		dialog.DismissRosette();
		Assert.True(Engine.RunUntil(done, 600), "the first run did not end");

		done = Run(dialog);
		Assert.True(Engine.RunUntil(() => rosette.activeSelf, 600), "the rosette did not show again");
		var shown = Time.time;
		Assert.True(Engine.RunUntil(() => button.gameObject.activeSelf || done(), 600), "the rosette did not settle");
		// Settling must take at least the default animation length, which only a played zoom-in
		// gives.
		Assert.True(Time.time - shown >= AnimationData.DefaultDuration, "the zoom-in did not play forwards");
		Assert.False(Engine.RunUntil(done, 600), "the second rosette hid without the player");
	}

	[Fact]
	public void RankedOnTheDesktopModeDialogAsksASignedOutUserToSignIn()
	{
		StartServices();
		// Wraps the existing hook: scene roots are filled first, then the previous hook runs on
		// the filled root.
		var zenject = Engine.SceneRootCreated;
		Engine.SceneRootCreated = root =>
		{
			foreach (var sceneRoot in root.GetComponents<SceneRoot>())
				Fill(sceneRoot);
			zenject(root);
		};
		var load = TestEngine.Resolve<SceneDirector>().AddNewScene<GameModeSelectDialogDesktopRoot>();
		Assert.True(Engine.RunUntil(() => !load.keepWaiting && load.Root.IsRunning, 600), "the dialog did not load");

		load.Root.RunDialog();
		load.Root.PlayRanked();
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<RequireLoginDialogRoot>()
			.Any(login => ((GameObject)typeof(RequireLoginDialogRoot).GetField("_panelRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(login)).activeSelf), 600),
			"the sign-in dialog did not show");
	}

	[Fact]
	public void ASizeClampWhoseMarginsAlreadyFitReturnsTheTargetPosition()
	{
		TestEngine.Fresh();
		var parent = new GameObject("Canvas");
		((RectTransform)parent.transform).sizeDelta = new Vector2(1000, 1000);
		var dialog = new GameObject("Dialog");
		dialog.transform.SetParent(parent.transform, false);
		var rect = (RectTransform)dialog.transform;
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		// Stretched across a 1000 by 1000 parent, a size delta of -200 gives an 800 by 800 rect
		// with 100 of margin on each side.
		rect.sizeDelta = new Vector2(-200, -200);
		var clamp = dialog.AddComponent<DialogSizeClamp>();
		Host.SetField(clamp, "_targetTransform", rect);
		Host.SetField(clamp, "_sizeControllingComponents", new MonoBehaviour[0]);

		// The margins already fit, so the target position comes back unchanged and the rect is not
		// moved.
		Assert.Equal(new Vector2(0, 20), clamp.ClampSize(new Vector2(0, 20)));
		Assert.Equal(new Vector3(0, 0, 0), rect.localPosition);
	}
}
