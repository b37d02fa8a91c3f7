// Stand-in for Unity's WWW and yield instructions. WWW does real HTTP through HttpClient; a
// coroutine that yields it waits until the request ends.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float _seconds) { mSeconds = _seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WWW : System.IDisposable
	{
		static readonly HttpClient mClient = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = System.TimeSpan.FromSeconds(20) };

		readonly Task mTask;
		byte[] mBytes;
		Texture2D mTexture;

		public WWW(string _url) : this(_url, null, null) { }

		public WWW(string _url, byte[] _postData) : this(_url, _postData, null) { }

		public WWW(string _url, byte[] _postData, Dictionary<string, string> _headers)
		{
			url = _url;
			HttpRequestMessage req = new HttpRequestMessage(_postData == null ? HttpMethod.Get : HttpMethod.Post, _url);
			if (_postData != null)
			{
				req.Content = new ByteArrayContent(_postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (_headers != null)
			{
				foreach (KeyValuePair<string, string> h in _headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			mTask = Send(req);
		}

		async Task Send(HttpRequestMessage _req)
		{
			try
			{
				using (HttpResponseMessage res = await mClient.SendAsync(_req).ConfigureAwait(false))
				{
					mBytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (System.Exception e)
			{
				error = e.Message;
				mBytes = new byte[0];
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return mTask.IsCompleted; } }
		public string error { get; private set; }
		/// <summary>
		/// Blocks the caller until the request ends or 30 s pass; Unity's WWW never blocks here.
		/// </summary>
		public byte[] bytes { get { Wait(); return mBytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(2, 2) { name = url };
					mTexture.LoadImage(bytes);
				}
				return mTexture;
			}
		}

		internal void Wait()
		{
			mTask.Wait(System.TimeSpan.FromSeconds(30));
		}

		public void Dispose() { }

		public static string EscapeURL(string _s)
		{
			return System.Uri.EscapeDataString(_s);
		}
	}
}
