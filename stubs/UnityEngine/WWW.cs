// Stand-in for the Unity engine's WWW: a real HTTP GET through System.Net.Http, sent through the
// proxy that http_proxy names when it is set.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

public class WWW {
	readonly Task<(string text, string error)> request;

	public WWW(string url) { request = Task.Run(() => Get(url)); }

	static async Task<(string, string)> Get(string url) {
		try {
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
			if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
			// Unity's WWW has no timeout setting, so the ten-second limit is this stub's own.
			using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
			using HttpResponseMessage response = await client.GetAsync(url);
			if (!response.IsSuccessStatusCode) return (null, (int)response.StatusCode + " " + response.ReasonPhrase);
			return (await response.Content.ReadAsStringAsync(), null);
		} catch (Exception e) {
			return (null, e.Message);
		}
	}

	internal void Wait() => request.Wait();
	public string text => request.Result.text ?? "";
	public string error => request.Result.error;
	public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
}
}
