using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as a Unity game does: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests share: a fresh start of the program, the frame loop, and the game-server stand-in.</summary>
public static class World
{
	static Process server;
	static string serverData;
	static readonly HttpClient http = new HttpClient();

	/// <summary>A new install: no objects, an empty PlayerPrefs folder, and the server stand-in up or down.</summary>
	public static void NewInstall(bool withServer)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "tank-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("STANDIN_PREFS_DIR", prefs);
		Restart();
		if (withServer) StartServer(fresh: true); else StopServer();
	}

	/// <summary>A restart of the program: every object is gone, the game's statics are back to their start values, PlayerPrefs stay on disk.</summary>
	public static void Restart()
	{
		PlayerLoop.Restart();
		PlayerLoop.LevelLoaded = null;
		foreach (var (field, value) in startStatics) field.SetValue(null, Copy(value));
	}

	// The game's static fields as a new process starts with them (taken once, before any test runs the game).
	static readonly (System.Reflection.FieldInfo field, object value)[] startStatics = TakeStartStatics();

	static (System.Reflection.FieldInfo, object)[] TakeStartStatics()
	{
		var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		Type[] types = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
		foreach (Type t in types) System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
		return types.SelectMany(t => t.GetFields(flags))
			.Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"))
			.Select(f => (f, Copy(f.GetValue(null)))).ToArray();
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is System.Collections.IList list && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), list);
		if (value is System.Collections.IDictionary d && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), d);
		return value;
	}

	/// <summary>Runs frames of 0.02 s until the condition holds; false if it never does within maxFrames. Each frame also
	/// leaves web requests a millisecond, since they answer, or fail with the server down, in real time.</summary>
	public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			PlayerLoop.RunFrames(1, 0.02f);
			Thread.Sleep(1);
		}
		return condition();
	}

	/// <summary>Runs the given number of frames of 0.02 s.</summary>
	public static void Run(int frames) { PlayerLoop.RunFrames(frames, 0.02f); }

	/// <summary>Sends a pointer press at the centre of the control of the last frame that shows this text, then runs a frame.</summary>
	public static void Press(string text)
	{
		GUIControl control = PlayerLoop.ScreenControls.LastOrDefault(c => c.text == text);
		Assert.True(control != null, "no control shows '" + text + "'");
		Input.Press(new Vector2(control.rect.x + control.rect.width / 2, Screen.height - (control.rect.y + control.rect.height / 2)));
		Run(1);
	}

	/// <summary>The texts the screen showed in the last frame.</summary>
	public static string[] ScreenTexts() { return PlayerLoop.ScreenControls.Select(c => c.text).ToArray(); }

	public static void StartServer(bool fresh)
	{
		StopServer();
		if (fresh || serverData == null)
		{
			serverData = Path.Combine(Path.GetTempPath(), "tank-tests", "server-" + Guid.NewGuid().ToString("N"));
		}
		int port = FreePort();
		string dll = Path.Combine(RepoRoot(), "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll");
		if (!File.Exists(dll)) throw new FileNotFoundException("build stubs/GameServer first (.ci/run does)", dll);
		server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --data \"{serverData}\"")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		});
		AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
		string address = "127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("STANDIN_GAME_SERVER", address);
		for (int i = 0; i < 200; i++)
		{
			try { http.GetStringAsync("http://" + address + "/standin/received").Wait(); return; }
			catch (AggregateException) { Thread.Sleep(50); }
		}
		throw new InvalidOperationException("the game-server stand-in did not start");
	}

	/// <summary>Stops the server stand-in; what it stored stays in its data folder for the next StartServer(false).</summary>
	public static void StopServer()
	{
		if (server != null && !server.HasExited) { server.Kill(); server.WaitForExit(); }
		server = null;
		Environment.SetEnvironmentVariable("STANDIN_GAME_SERVER", "127.0.0.1:" + FreePort());
	}

	/// <summary>The requests the server stand-in received, as JSON lines, optionally for one path.</summary>
	public static string Received(string path = null)
	{
		string address = Environment.GetEnvironmentVariable("STANDIN_GAME_SERVER");
		return http.GetStringAsync("http://" + address + "/standin/received" + (path != null ? "?path=" + path : "")).Result;
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static string RepoRoot()
	{
		return typeof(World).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
			.Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
	}
}
