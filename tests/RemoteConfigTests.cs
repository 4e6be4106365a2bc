/*
 * Checks that booting reads the server's "main" config into the lowest supported version settings
 * and shows ForceUpdateRoot only when the running build is older. Each case edits a copy of the
 * server's data file, puts it in a fresh data folder, points NBS_DATA at it and starts a separate
 * server for the boot. The cases (1,0) and (0,1) expect a forced update and (-1,5) does not. The
 * shared fixture is used only to restore NBS_URL afterwards, because the private server's
 * constructor overwrites it.
 */
using System;
using System.IO;
using DragonBones;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("nbs")]
public class RemoteConfigTests
{
	private readonly NbsServerFixture _nbs;

	public RemoteConfigTests(NbsServerFixture nbs)
	{
		_nbs = nbs;
	}

	/// <summary>The boot against a server of its own, whose "main" config holds the lowest supported version.</summary>
	[Theory]
	[InlineData(1, 0, true)]
	[InlineData(0, 1, true)]
	[InlineData(-1, 5, false)]
	public void TheBootAppliesTheServersConfigAndSendsAnOldVersionToForceUpdate(int lowestMajor, int lowestMinor, bool forceUpdate)
	{
		// Four Parent steps climb from the build output folder to the test project folder that
		// holds the stubs directory.
		var root = new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Parent.Parent.FullName;
		var data = JObject.Parse(File.ReadAllText(Path.Combine(root, "stubs", "NbsServer", "nbsdata.json")));
		data["Configs"]["main"]["CatGame_LowestMajorVersion"] = lowestMajor;
		data["Configs"]["main"]["CatGame_LowestMinorVersion"] = lowestMinor;
		// Placing the edited file in the case's own fresh folder keeps each case's config apart.
		var file = Path.Combine(TestEngine.Fresh(), "nbsdata.json");
		File.WriteAllText(file, data.ToString());
		Environment.SetEnvironmentVariable("NBS_DATA", file);
		try
		{
			// This server process is started after NBS_DATA is set, so it inherits that variable.
			// It listens on its own free port and is killed on dispose.
			using (new NbsServerFixture())
			{
				Host.Start("BootScene");
				// The engine's existing hook is kept and called after the curtains content is
				// added, so scene roots still reach it.
				var hostHook = Engine.SceneRootCreated;
				Engine.SceneRootCreated = scene =>
				{
					AddCurtainsContent(scene);
					hostHook(scene);
				};
				Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ForceUpdateRoot>() != null || Object.FindObjectOfType<CatGame.Scripts.CatSceneRoot>() != null, 1000000));
				Assert.Equal(lowestMajor, CatGameGlobalSettings.LowestMajorVersion);
				Assert.Equal(lowestMinor, CatGameGlobalSettings.LowestMinorVersion);
				Assert.Equal(forceUpdate, Object.FindObjectOfType<ForceUpdateRoot>() != null);
			}
		}
		finally
		{
			// These are static and process-wide, so they are reset even on failure, or later tests
			// would boot with this case's versions and server.
			Environment.SetEnvironmentVariable("NBS_DATA", null);
			Environment.SetEnvironmentVariable("NBS_URL", _nbs.Url);
			CatGameGlobalSettings.LowestMajorVersion = 0;
			CatGameGlobalSettings.LowestMinorVersion = 0;
		}
	}

	/// <summary>What the curtains' engine scene holds (the stand-in makes only its root): a canvas, the two curtains and the cat.</summary>
	private static void AddCurtainsContent(GameObject scene)
	{
		// Scene roots without CatCurtainsScene are left untouched. The parts array pairs a private
		// field name with its value, and the loop steps by two: i=0 sets _catAnim, i=2
		// _curtainsTop and i=4 _curtainsBottom. Each object is parented under the scene root. If a
		// field name is not found, GetField returns null and SetValue throws.
		var curtains = scene.GetComponent<CatCurtainsScene>();
		if (curtains == null)
		{
			return;
		}
		scene.AddComponent<Canvas>();
		var cat = new GameObject("Cat");
		cat.AddComponent<UnityArmatureComponent>();
		cat.AddComponent<RendererFixup>();
		var parts = new object[] { "_catAnim", cat.AddComponent<TitleCatAnim>(), "_curtainsTop", new GameObject("Top").transform, "_curtainsBottom", new GameObject("Bottom").transform };
		for (int i = 0; i < parts.Length; i += 2)
		{
			((Component)parts[i + 1]).transform.SetParent(scene.transform);
			typeof(CatCurtainsScene).GetField((string)parts[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(curtains, parts[i + 1]);
		}
	}
}
