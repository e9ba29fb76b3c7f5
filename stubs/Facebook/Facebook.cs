// Stand-in for the Facebook SDK: not signed in unless a test signs a user in; the Graph calls answer from a small in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
	/// <summary>MiniJSON's reader, handed on to System.Text.Json.</summary>
	public static class Json
	{
		/// <summary>
		/// A JSON object becomes a Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;, a whole
		/// number a long, another number a double; null when the text is not valid JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			return JsonValues.Parse(json);
		}
	}
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

/// <summary>The answer to a Facebook call: the response text, an error message, or a downloaded picture.</summary>
public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }

	internal FBResult(string text, string error = null, Texture2D texture = null)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}
}

/// <summary>
/// The SDK's entry point. Nothing works before Init has called back: Login is refused and no one is
/// logged in. No Facebook account exists here: Login reports not logged in unless a
/// test's own call (TestSignIn) signed a user in. The Graph calls answer from an in-memory store of
/// the users a test made and the scores posted to it. Callbacks arrive on a later frame, as from
/// the real SDK.
/// </summary>
public static class FB
{
	class GraphUser
	{
		public string id;
		public string name;
		public readonly List<string> friendIds = new List<string>();

		public string FirstName
		{
			get { return name.Split(' ')[0]; }
		}
	}

	static readonly Dictionary<string, GraphUser> users = new Dictionary<string, GraphUser>();
	static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	static string userId = string.Empty;
	static string accessToken = string.Empty;
	static bool initialized;

	public static bool IsLoggedIn
	{
		get { return initialized && !string.IsNullOrEmpty(userId); }
	}

	public static string UserId
	{
		get { return userId; }
	}

	public static string AccessToken
	{
		get { return accessToken; }
	}

	/// <summary>The app id would come from the SDK's settings asset, which the project does not have.</summary>
	public static string AppId
	{
		get { return "YOUR_FACEBOOK_APP_ID"; }
	}

	/// <summary>
	/// Sets the SDK up and calls onInitComplete on a later frame; a session signed in before
	/// (TestSignIn) is then resumed. No SDK dialog covers the game here, so onHideUnity is never called.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		PluginCallbacks.Post(() =>
		{
			initialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		});
	}

	public static void Login(string scope, FacebookDelegate callback = null)
	{
		FBResult result;
		if (!initialized)
		{
			Debug.LogError("FB.Login: FB.Init() has not been called");
			result = new FBResult(string.Empty, "FB.Init() has not been called");
		}
		else if (IsLoggedIn)
		{
			result = new FBResult(JsonValues.Write(new Dictionary<string, object>
			{
				["is_logged_in"] = true,
				["user_id"] = userId,
				["access_token"] = accessToken,
			}));
		}
		else
		{
			result = new FBResult(JsonValues.Write(new Dictionary<string, object>
			{
				["is_logged_in"] = false,
				["user_id"] = string.Empty,
				["access_token"] = string.Empty,
			}), "not logged in: no Facebook account is signed in");
		}
		Answer(callback, result);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result = Graph(query, method, formData);
		Answer(callback, result);
	}

	/// <summary>No request dialog can be shown here, so the request ends as cancelled, as when the player closes the dialog.</summary>
	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		string text = JsonValues.Write(new Dictionary<string, object> { ["cancelled"] = true });
		Answer(callback, IsLoggedIn ? new FBResult(text) : new FBResult(text, "not logged in: no Facebook account is signed in"));
	}

	/// <summary>
	/// Test-only: signs a user in (as a resumed session), with the given friends. The user and the
	/// friends join the store; scores posted earlier stay.
	/// </summary>
	public static void TestSignIn(string id, string name, params (string id, string name)[] friends)
	{
		GraphUser user = Known(id, name);
		foreach ((string friendId, string friendName) in friends)
		{
			GraphUser friend = Known(friendId, friendName);
			if (!user.friendIds.Contains(friendId))
			{
				user.friendIds.Add(friendId);
			}
			if (!friend.friendIds.Contains(id))
			{
				friend.friendIds.Add(id);
			}
		}
		userId = id;
		accessToken = "token-" + Guid.NewGuid().ToString("N");
	}

	/// <summary>A new start of the program (PlayerLoop.Restart): not initialised until Init calls back again.</summary>
	internal static void Reset()
	{
		initialized = false;
	}

	/// <summary>Test-only: as at a program start: not initialised, signed out, the store empty.</summary>
	public static void TestReset()
	{
		initialized = false;
		userId = string.Empty;
		accessToken = string.Empty;
		users.Clear();
		scores.Clear();
	}

	static GraphUser Known(string id, string name)
	{
		GraphUser user;
		if (!users.TryGetValue(id, out user))
		{
			user = new GraphUser { id = id };
			users[id] = user;
		}
		user.name = name;
		return user;
	}

	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null)
		{
			PluginCallbacks.Post(() => callback(result));
		}
	}

	// ---- the Graph store ----

	static FBResult Graph(string query, HttpMethod method, Dictionary<string, string> formData)
	{
		if (!IsLoggedIn)
		{
			return GraphError("An active access token must be used to query information about the current user.", 2500);
		}

		string path = query ?? string.Empty;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		int questionMark = path.IndexOf('?');
		if (questionMark >= 0)
		{
			foreach (string pair in path.Substring(questionMark + 1).Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int equals = pair.IndexOf('=');
				string key = Uri.UnescapeDataString(equals >= 0 ? pair.Substring(0, equals) : pair);
				parameters[key] = equals >= 0 ? Uri.UnescapeDataString(pair.Substring(equals + 1)) : string.Empty;
			}
			path = path.Substring(0, questionMark);
		}
		if (formData != null)
		{
			foreach (KeyValuePair<string, string> field in formData)
			{
				parameters[field.Key] = field.Value;
			}
		}

		string[] segments = path.Trim('/').Split('/');
		string node = segments[0] == "me" ? userId : segments[0];
		string edge = segments.Length > 1 ? string.Join("/", segments, 1, segments.Length - 1) : null;

		if (node == AppId)
		{
			if (edge == "scores" && method == HttpMethod.GET)
			{
				return AppScores();
			}
			return GraphError("Unknown path components: /" + edge, 2500);
		}

		GraphUser user;
		if (!users.TryGetValue(node, out user))
		{
			return GraphError("(#803) Some of the aliases you requested do not exist: " + segments[0], 803);
		}
		if (edge == null)
		{
			if (method != HttpMethod.GET)
			{
				return GraphError("Unsupported " + method + " request.", 100);
			}
			string fields;
			parameters.TryGetValue("fields", out fields);
			return new FBResult(JsonValues.Write(UserObject(user, fields)));
		}
		if (edge == "picture")
		{
			return Picture(user, parameters);
		}
		if (edge == "scores")
		{
			return PostScore(user, parameters);
		}
		return GraphError("Unknown path components: /" + edge, 2500);
	}

	static FBResult GraphError(string message, int code)
	{
		string text = JsonValues.Write(new Dictionary<string, object>
		{
			["error"] = new Dictionary<string, object>
			{
				["message"] = message,
				["type"] = "OAuthException",
				["code"] = code,
			},
		});
		return new FBResult(text, message);
	}

	/// <summary>
	/// The user's fields as asked, e.g. "id,first_name,friends.limit(100).fields(first_name,id)";
	/// with no fields asked, id, name and first_name.
	/// </summary>
	static Dictionary<string, object> UserObject(GraphUser user, string fields)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		List<string> asked = string.IsNullOrEmpty(fields) ? new List<string> { "id", "name", "first_name" } : SplitFields(fields);
		foreach (string field in asked)
		{
			string fieldName = Regex.Match(field, @"^[^.(]*").Value.Trim();
			switch (fieldName)
			{
			case "id":
				result["id"] = user.id;
				break;
			case "name":
				result["name"] = user.name;
				break;
			case "first_name":
				result["first_name"] = user.FirstName;
				break;
			case "friends":
				Match limit = Regex.Match(field, @"\.limit\((\d+)\)");
				Match subFields = Regex.Match(field, @"\.fields\((.*)\)");
				int count = limit.Success ? int.Parse(limit.Groups[1].Value, CultureInfo.InvariantCulture) : int.MaxValue;
				List<object> data = new List<object>();
				foreach (string friendId in user.friendIds.Take(count))
				{
					data.Add(UserObject(users[friendId], subFields.Success ? subFields.Groups[1].Value : "id,name"));
				}
				result["friends"] = new Dictionary<string, object> { ["data"] = data };
				break;
			}
		}
		return result;
	}

	/// <summary>Splits a fields list at the commas outside parentheses.</summary>
	static List<string> SplitFields(string fields)
	{
		List<string> parts = new List<string>();
		int depth = 0;
		int start = 0;
		for (int i = 0; i < fields.Length; i++)
		{
			char c = fields[i];
			if (c == '(')
			{
				depth++;
			}
			else if (c == ')')
			{
				depth--;
			}
			else if (c == ',' && depth == 0)
			{
				parts.Add(fields.Substring(start, i - start));
				start = i + 1;
			}
		}
		parts.Add(fields.Substring(start));
		return parts;
	}

	/// <summary>There is no picture to download: a blank texture of the asked size (50 by 50 by default).</summary>
	static FBResult Picture(GraphUser user, Dictionary<string, string> parameters)
	{
		int width = 50;
		int height = 50;
		string value;
		if (parameters.TryGetValue("width", out value))
		{
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out width);
		}
		if (parameters.TryGetValue("height", out value))
		{
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out height);
		}
		Texture2D picture = new Texture2D(width, height);
		picture.name = "picture of " + user.id;
		return new FBResult(string.Empty, null, picture);
	}

	/// <summary>The game only posts to a user's scores.</summary>
	static FBResult PostScore(GraphUser user, Dictionary<string, string> parameters)
	{
		string value;
		long score;
		if (user.id != userId)
		{
			return GraphError("(#200) Requires the user to be the one signed in to post a score", 200);
		}
		if (!parameters.TryGetValue("score", out value) || !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
		{
			return GraphError("(#100) Missing or invalid parameter: score", 100);
		}
		scores[user.id] = score;
		return new FBResult(JsonValues.Write(new Dictionary<string, object> { ["success"] = true }));
	}

	/// <summary>The app's leaderboard as the signed-in user sees it: the user's and the friends' scores.</summary>
	static FBResult AppScores()
	{
		List<string> ids = new List<string> { userId };
		ids.AddRange(users[userId].friendIds);
		return ScoreList(ids);
	}

	static FBResult ScoreList(IEnumerable<string> ids)
	{
		List<object> data = new List<object>();
		foreach (string id in ids.Where(scores.ContainsKey).OrderByDescending(id => scores[id]))
		{
			data.Add(new Dictionary<string, object>
			{
				["user"] = new Dictionary<string, object> { ["id"] = id, ["name"] = users[id].name },
				["score"] = scores[id],
			});
		}
		return new FBResult(JsonValues.Write(new Dictionary<string, object> { ["data"] = data }));
	}
}
