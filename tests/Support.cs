// Test support: one engine per process, so tests run one at a time; each test starts from a fresh engine with
// PlayerPrefs in its own temporary folder, and the backend stand-in is started once for the tests that need it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestEngine
{
	/// <summary>A fresh engine and an empty PlayerPrefs folder; returns that folder.</summary>
	public static string Fresh()
	{
		var dir = Path.Combine(Path.GetTempPath(), "catgame-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		UseData(dir);
		return dir;
	}

	/// <summary>A fresh engine reading PlayerPrefs from the given folder (a "next start").</summary>
	public static void UseData(string dir)
	{
		Engine.Reset();
		// A new start is a new process: the curtains' shared controller (a static) starts empty again.
		typeof(CurtainsScene<CatCurtainsParams>).GetField("_controllerInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Environment.SetEnvironmentVariable("ENGINE_PERSISTENT_DATA_PATH", dir);
	}

	/// <summary>A service of the running program, from the project context's container.</summary>
	public static T Resolve<T>()
	{
		var resolve = typeof(Zenject.DiContainer).GetMethod("Resolve", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, new[] { typeof(Type) });
		return (T)resolve.Invoke(Zenject.ProjectContext.Instance.Container, new object[] { typeof(T) });
	}

	/// <summary>The program's start: project context, scene table, start scene; then frames until done.</summary>
	public static void StartProgram(string startScene, Func<bool> done, int maxFrames = 3000)
	{
		Host.Start(startScene);
		Assert.True(Engine.RunUntil(done, maxFrames), "the program did not reach the expected state");
	}
}

/// <summary>The NBS stand-in server, started once for the tests of the online jobs.</summary>
public sealed class NbsServerFixture : IDisposable
{
	private readonly Process _server;
	public readonly string Url;

	public NbsServerFixture()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = "http://127.0.0.1:" + port;
		var outDir = new DirectoryInfo(AppContext.BaseDirectory);
		var dll = Path.Combine(outDir.Parent.Parent.Parent.Parent.FullName, "stubs", "NbsServer", "bin", outDir.Parent.Name, outDir.Name, "NbsServer.dll");
		var start = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
		start.Environment["NBS_PORT"] = port.ToString();
		_server = Process.Start(start);
		var ready = _server.StandardOutput;
		for (string line; (line = ready.ReadLine()) != null && !line.Contains("Now listening");) { }
		System.Threading.Tasks.Task.Run(() => ready.ReadToEnd());
		Environment.SetEnvironmentVariable("NBS_URL", Url);
	}

	public void Dispose()
	{
		_server.Kill(true);
		_server.Dispose();
	}
}

[CollectionDefinition("nbs")]
public class NbsCollection : ICollectionFixture<NbsServerFixture> { }
