// Stand-in helper for the SDK plug-ins: delivers their answers on a later frame, as a native plug-in reports back through the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The native plug-ins answer a call asynchronously: the answer reaches the game on a later frame,
/// never inside the call. Post queues such an answer; a hidden object kept across level loads runs
/// the queue at the start of its next Update.
/// </summary>
internal static class PluginCallbacks
{
	static readonly List<Action> queue = new List<Action>();
	static PluginCallbacksRunner runner;

	internal static void Post(Action answer)
	{
		lock (queue)
		{
			queue.Add(answer);
		}
		if (runner == null)
		{
			GameObject holder = new GameObject("PluginCallbacks");
			UnityEngine.Object.DontDestroyOnLoad(holder);
			runner = holder.AddComponent<PluginCallbacksRunner>();
		}
	}

	/// <summary>Sends a message to the object a plug-in was told to report to, if it still exists.</summary>
	internal static void PostMessage(string objectName, string methodName, string argument)
	{
		Post(() =>
		{
			if (string.IsNullOrEmpty(objectName))
			{
				return;
			}
			GameObject handler = GameObject.Find(objectName);
			if (handler != null)
			{
				handler.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
			}
		});
	}

	internal static void RunQueued()
	{
		List<Action> due;
		lock (queue)
		{
			due = new List<Action>(queue);
			queue.Clear();
		}
		// Answers posted while these run wait for the next frame.
		foreach (Action answer in due)
		{
			try
			{
				answer();
			}
			catch (Exception e)
			{
				PlayerLoop.Report(e);
			}
		}
	}
}

internal sealed class PluginCallbacksRunner : MonoBehaviour
{
	void Update()
	{
		PluginCallbacks.RunQueued();
	}
}
