// Stand-in for the Unity engine's WWW: a path or file:// URL reads the file; http(s) makes a real request (HttpClient honours http_proxy).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task request;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				request = Fetch(url);
				return;
			}
			try
			{
				// The file is read here in the constructor, so isDone is already true for a file
				// when the object is made; in Unity, WWW loads even local files asynchronously.
				data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					data = body;
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		internal void Wait()
		{
			request?.Wait();
		}

		public bool isDone { get { return request == null || request.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
	}
}
