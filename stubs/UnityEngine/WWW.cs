// Stand-in for the Unity engine's WWW, WWWForm, AssetBundle and Ping: real HTTP through .NET.
// LoadFromCacheOrDownload keeps each bundle it fetched as a file beside the PlayerPrefs file (STANDIN_PREFS_DIR,
// default: the current directory), one per url and version, so a later start of the install loads it from there.
// The game's server host (game-server.example) is sent to the host:port in STANDIN_GAME_SERVER;
// every other host, and that one when the setting is unset, fails at once as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		const string GameServerHost = "game-server.example";

		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false });

		// Held while a fetched bundle is written to the cache.
		static readonly object cacheGate = new object();

		readonly string requestUrl;
		// The cache file of a LoadFromCacheOrDownload request, in the install it was made for: a download still
		// running when the program restarts is not cached for the next install.
		readonly string cachePath;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile string failure;
		byte[] downloaded;
		long received, expected = -1;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null, -1) { }

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null, -1) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers, int cacheVersion)
		{
			requestUrl = url;
			cachePath = cacheVersion >= 0 ? CachePath(url, cacheVersion) : null;
			string target;
			string offline = MapUrl(url, out target);
			if (offline != null)
			{
				Finish(null, offline);
				return;
			}
			Task.Run(() => Run(target, postData, headers));
		}

		// Returns the error for a url that cannot be reached here, or null and the url to request.
		static string MapUrl(string url, out string target)
		{
			target = null;
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				return "Malformed URL: " + url;
			string server = Environment.GetEnvironmentVariable("STANDIN_GAME_SERVER");
			if (!string.Equals(uri.Host, GameServerHost, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(server))
				return "Could not resolve host: " + uri.Host;
			target = "http://" + server + uri.PathAndQuery;
			return null;
		}

		async Task Run(string target, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						if (headers != null)
							foreach (KeyValuePair<string, string> header in headers)
								if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
									request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					{
						expected = response.Content.Headers.ContentLength ?? -1;
						MemoryStream body = new MemoryStream();
						using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
						{
							byte[] buffer = new byte[16384];
							int n;
							while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
							{
								body.Write(buffer, 0, n);
								Interlocked.Add(ref received, n);
							}
						}
						int status = (int)response.StatusCode;
						if (status >= 400)
						{
							Finish(body.ToArray(), status + " " + response.ReasonPhrase);
							return;
						}
						byte[] bytes = body.ToArray();
						if (cachePath != null)
							lock (cacheGate)
							{
								Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
								File.WriteAllBytes(cachePath + ".tmp", bytes);
								File.Move(cachePath + ".tmp", cachePath, true);
							}
						Finish(bytes, null);
					}
				}
			}
			catch (OperationCanceledException) when (cancel.IsCancellationRequested)
			{
				Finish(null, "Aborted");
			}
			catch (Exception e)
			{
				Finish(null, e.InnerException != null && e.InnerException.Message != e.Message ? e.Message + " (" + e.InnerException.Message + ")" : e.Message);
			}
		}

		void Finish(byte[] bytes, string error)
		{
			downloaded = bytes ?? new byte[0];
			failure = error;
			done = true;
		}

		static string CachePath(string url, int version)
		{
			return Path.Combine(Path.GetDirectoryName(PlayerPrefs.CurrentPath()), "bundlecache-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))) + "-" + version);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string path = CachePath(url, version);
			if (File.Exists(path))
				return new WWW(url, File.ReadAllBytes(path));
			return new WWW(url, null, null, version);
		}

		// A request answered from the bundle cache: done at once.
		WWW(string url, byte[] cachedBytes)
		{
			requestUrl = url;
			Finish(cachedBytes, null);
		}

		public string url { get { return requestUrl; } }

		public bool isDone { get { return done; } }

		// Null while running and on success.
		public string error { get { return done ? failure : null; } }

		public float progress
		{
			get
			{
				if (done)
					return 1f;
				long total = Interlocked.Read(ref expected);
				return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
			}
		}

		public string text
		{
			get
			{
				if (!done || downloaded == null)
					return "";
				return new StreamReader(new MemoryStream(downloaded), Encoding.UTF8, true).ReadToEnd();
			}
		}

		// The downloaded file read as an asset bundle; null (as Unity gives) when it cannot be read.
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || failure != null || downloaded == null)
					return null;
				if (bundle == null)
				{
					try
					{
						bundle = AssetBundle.Read(text);
					}
					catch (FormatException e)
					{
						Debug.LogError("The asset bundle '" + requestUrl + "' can't be loaded: " + e.Message);
						return null;
					}
				}
				return bundle;
			}
		}

		public void Dispose()
		{
			if (!done)
				cancel.Cancel();
			downloaded = null;
		}
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
				body.Append('&');
			body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		// The url-encoded body.
		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	// A bundle file is a plain text list, one asset a line: "name;type" (type: Texture2D, AudioClip,
	// GameObject, TextAsset, Material, …). Each asset is a blank placeholder of that type with that name.
	public class AssetBundle : Object
	{
		List<Object> assets = new List<Object>();

		internal static AssetBundle Read(string listing)
		{
			AssetBundle result = new AssetBundle();
			foreach (string rawLine in listing.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0)
					continue;
				string[] parts = line.Split(';');
				if (parts.Length != 2 || parts[0].Trim().Length == 0)
					throw new FormatException("bad line '" + line + "'");
				result.assets.Add(Placeholder(parts[0].Trim(), parts[1].Trim()));
			}
			if (result.assets.Count == 0)
				throw new FormatException("no assets");
			return result;
		}

		static Object Placeholder(string assetName, string typeName)
		{
			Object asset;
			if (typeName == "GameObject")
				return new GameObject(assetName);
			if (typeName == "Texture2D" || typeName == "Texture")
				asset = new Texture2D(1, 1);
			else if (typeName == "Material")
				asset = new Material(Shader.Find("Diffuse"));
			else
			{
				Type type = typeof(Object).Assembly.GetType("UnityEngine." + typeName);
				if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
					throw new FormatException("unknown asset type '" + typeName + "'");
				asset = (Object)Activator.CreateInstance(type, true);
			}
			asset.name = assetName;
			return asset;
		}

		public Object mainAsset { get { return assets.Count > 0 ? assets[0] : null; } }

		public Object Load(string name)
		{
			return assets.FirstOrDefault(a => a.name == name);
		}

		public Object[] LoadAll()
		{
			return assets.ToArray();
		}

		// With true the assets loaded from the bundle are destroyed too; with false they stay in use.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in assets)
					Object.Destroy(asset);
			assets = new List<Object>();
		}
	}

	// There is nothing to ping here: a ping never gets an answer and is done at once.
	public class Ping
	{
		public bool isDone { get { return true; } }
	}
}
