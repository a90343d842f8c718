// Stands in for Unity's engine (UnityEngine): a download. Only this machine is reached: http(s) to a
// loopback address and file:// URLs; any other host answers at once with an error, as a device
// without network would, and no traffic leaves the machine.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<(byte[] body, string error)> request;

		public WWW(string url)
		{
			this.url = url;
			request = Fetch(url);
		}

		public string url { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { return isDone ? request.Result.body : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(request.Result.body) : ""; } }
		public string error { get { return isDone ? request.Result.error : null; } }

		public void Dispose() { }

		static async Task<(byte[], string)> Fetch(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return (new byte[0], "Malformed URL");
			try
			{
				if (uri.IsFile)
					return File.Exists(uri.LocalPath) ? (await File.ReadAllBytesAsync(uri.LocalPath), null) : (new byte[0], "Couldn't open file " + uri.LocalPath);
				if ((uri.Scheme != "http" && uri.Scheme != "https") || !IsLoopback(uri))
					return (new byte[0], "Cannot resolve destination host");
				using (HttpResponseMessage response = await client.GetAsync(uri))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
		}

		static bool IsLoopback(Uri uri)
		{
			return uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip));
		}
	}
}
