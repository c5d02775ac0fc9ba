/*
 * Wraps HTTP GET, POST and file download so that a failure returns an empty string or false
 * instead of throwing. The two shared clients differ only in timeout. read_url picks one by
 * priority, post_text always uses the 30-second client and download_file always uses the 5-minute
 * one.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace common2.util {
// Plain HTTP calls that never throw: a failed call answers "" or false.
public static class http_util {
	static readonly HttpClient client_ = new() { Timeout = TimeSpan.FromSeconds(30) };
	// Background calls may wait longer for their answer.
	static readonly HttpClient background_client_ = new() { Timeout = TimeSpan.FromMinutes(5) };

	public enum priority { normal, background }

	public static async Task<string> read_url(string url, priority p = priority.normal) {
		try {
			return await (p == priority.background ? background_client_ : client_).GetStringAsync(url);
		}
		catch (Exception) {
			return "";
		}
	}

	public static async Task<string> post_text(string url, string text) {
		try {
			// PostAsync does not check the status code, so an error page's body comes back like
			// any other answer.
			var answer = await client_.PostAsync(url, new StringContent(text));
			return await answer.Content.ReadAsStringAsync();
		}
		catch (Exception) {
			return "";
		}
	}

	public static async Task<bool> download_file(string url, string file) {
		try {
			var bytes = await background_client_.GetByteArrayAsync(url);
			// GetDirectoryName returns null for a root path, which makes this throw, and the catch
			// below turns that into false.
			Directory.CreateDirectory(Path.GetDirectoryName(file)!);
			File.WriteAllBytes(file, bytes);
			return true;
		}
		catch (Exception) {
			return false;
		}
	}
}
}
