// Stand-in for the Facebook SDK for Unity (sign-in). Init calls back at once. The signed-in user's
// id and token, and the friends that Graph calls return, come from the JSON file named by the
// setting (environment variable) FACEBOOK_GRAPH: {"id", "token", "invitable_friends": [{"id",
// "name", "picture": {"data": {"url"}}}]}. Without that file, login fails with an error result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public delegate void FacebookDelegate<T>(T _result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool _isUnityShown);

	public enum HttpMethod { GET, POST, DELETE }

	public class AccessToken
	{
		public AccessToken(string _tokenString, string _userId)
		{
			TokenString = _tokenString;
			UserId = _userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static JsonNode Graph()
		{
			string path = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH");
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
			return JsonNode.Parse(File.ReadAllText(path));
		}

		public static void Init(InitDelegate _onInitComplete, HideUnityDelegate _onHideUnity)
		{
			IsInitialized = true;
			_onInitComplete?.Invoke();
		}

		/// <summary>
		/// Empty here, while the SDK's ActivateApp logs an app activation event to Facebook.
		/// </summary>
		public static void ActivateApp() { }

		/// <summary>
		/// The permissions are ignored and no login dialog is shown, unlike the SDK, which asks the
		/// user to grant them.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> _permissions, FacebookDelegate<ILoginResult> _callback)
		{
			JsonNode graph = Graph();
			Result result = new Result();
			if (graph == null)
			{
				AccessToken.CurrentAccessToken = null;
				result.Error = "No Facebook account on this machine (FACEBOOK_GRAPH)";
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken((string)graph["token"], (string)graph["id"]);
				result.RawResult = new JsonObject { ["user_id"] = (string)graph["id"], ["access_token"] = (string)graph["token"] }.ToJsonString();
			}
			_callback?.Invoke(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		// Answers /me/invitable_friends, leaving out the ids listed in excluded_ids=['a','b'].
		public static void API(string _query, HttpMethod _method, FacebookDelegate<IGraphResult> _callback, IDictionary<string, string> _formData)
		{
			// _method and _formData are ignored, whereas the SDK sends both with its request to
			// the Graph API.
			JsonNode graph = IsLoggedIn ? Graph() : null;
			Result result = new Result();
			if (graph == null || !_query.StartsWith("/me/invitable_friends"))
			{
				result.Error = graph == null ? "Not signed in to Facebook" : "Unknown Graph path " + _query;
			}
			else
			{
				int at = _query.IndexOf("excluded_ids=");
				string[] excluded = at < 0 ? new string[0] : _query.Substring(at + 13).Trim('[', ']').Split(',').Select(s => s.Trim('\'')).ToArray();
				JsonArray data = new JsonArray();
				foreach (JsonNode friend in graph["invitable_friends"].AsArray())
				{
					if (!excluded.Contains((string)friend["id"])) data.Add(friend.DeepClone());
				}
				result.RawResult = new JsonObject { ["data"] = data }.ToJsonString();
			}
			_callback?.Invoke(result);
		}

		// Answers with the ids the request was sent to.
		public static void AppRequest(string _message, IEnumerable<string> _to, IEnumerable<object> _filters, IEnumerable<string> _excludeIds,
			int? _maxRecipients, string _data, string _title, FacebookDelegate<IAppRequestResult> _callback)
		{
			// Only _to is used: the message, filters, excluded ids, limit, data and title are
			// ignored, and no request dialog is shown as in the SDK.
			Result result = new Result();
			if (!IsLoggedIn) result.Error = "Not signed in to Facebook";
			else result.RawResult = new JsonObject { ["request"] = Guid.NewGuid().ToString("N"), ["to"] = string.Join(",", _to) }.ToJsonString();
			_callback?.Invoke(result);
		}
	}
}
