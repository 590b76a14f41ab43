// Stand-in for the Facebook SDK for Unity: sign-in, the Graph "/me" call and the Graph picture.
// Who signs in is a setting: FB_STANDIN_USER="id:FirstName" (default "1000001:Ravi"). Nothing
// leaves this machine.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double.
		/// </summary>
		public static object Deserialize(string json)
		{
			return Convert(JsonDocument.Parse(json).RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) map[p.Name] = Convert(p.Value);
					return map;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
	static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
	static string userId = string.Empty;
	static string accessToken = string.Empty;

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return userId; } }
	public static string AccessToken { get { return accessToken; } }

	static string[] User()
	{
		string user = Environment.GetEnvironmentVariable("FB_STANDIN_USER");
		return (string.IsNullOrEmpty(user) ? "1000001:Ravi" : user).Split(':');
	}

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null)
	{
		Engine.Post(() => onInitComplete());
	}

	/// <summary>
	/// The stand-in user accepts the login dialog.
	/// </summary>
	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		userId = User()[0];
		accessToken = Guid.NewGuid().ToString("N");
		tokens[accessToken] = userId;
		IsLoggedIn = true;
		Engine.Post(() => callback(new FBResult("{\"access_token\":\"" + accessToken + "\",\"user_id\":\"" + userId + "\"}")));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		userId = accessToken = string.Empty;
	}

	/// <summary>
	/// Answers "/me" with the signed-in user's id and first name.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback)
	{
		FBResult result = !IsLoggedIn ? new FBResult(string.Empty, "An active access token must be used")
			: query.StartsWith("/me") ? new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", userId }, { "first_name", User()[1] } }))
			: new FBResult(string.Empty, "Unsupported request " + query);
		Engine.Post(() => callback(result));
	}

	/// <summary>
	/// The Facebook id an access token was issued for, or null; the server stand-in asks it.
	/// </summary>
	public static string UserOfToken(string token)
	{
		string id;
		return token != null && tokens.TryGetValue(token, out id) ? id : null;
	}

	/// <summary>
	/// The Graph picture URL answers a blank placeholder of the asked size, named after the user.
	/// </summary>
	public static Texture2D GraphPicture(string url)
	{
		const string prefix = "https://graph.facebook.com/";
		if (!url.StartsWith(prefix) || !url.Contains("/picture")) return null;
		Dictionary<string, int> size = new Dictionary<string, int> { { "width", 50 }, { "height", 50 } };
		int q = url.IndexOf('?');
		if (q >= 0)
			foreach (string pair in url.Substring(q + 1).Split('&'))
			{
				string[] kv = pair.Split('=');
				int v;
				if (kv.Length == 2 && int.TryParse(kv[1], out v)) size[kv[0]] = v;
			}
		Texture2D tex = new Texture2D(size["width"], size["height"]);
		tex.name = "fb" + url.Substring(prefix.Length, url.IndexOf('/', prefix.Length) - prefix.Length);
		return tex;
	}
}
