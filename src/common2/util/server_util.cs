/*
 * Builds query URLs for the vendor's web service and sends each one as a background GET through
 * http_util. Every call can therefore wait up to five minutes and answers "" on failure. The other
 * methods are thin wrappers that name a page and pass its parameters as name and value pairs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using common2.settings;

namespace common2.util {
// The vendor's web service, at sett.inst.server_url.
public static class server_util {
	/// <summary>
	/// Each value is formatted with the invariant culture, so decimals keep a dot, and then
	/// escaped. For example url("a.php", ("n", 1.5), ("s", "a b")) gives server_url +
	/// "a.php?n=1.5&amp;s=a%20b", and a null value becomes empty.
	/// </summary>
	public static string url(string page, params (string name, object value)[] args) =>
		sett.inst.server_url + page + "?" + string.Join("&", args.Select(a => a.name + "=" + Uri.EscapeDataString(Convert.ToString(a.value, System.Globalization.CultureInfo.InvariantCulture) ?? "")));

	public static Task<string> call(string page, params (string name, object value)[] args) => http_util.read_url(url(page, args), http_util.priority.background);

	public static Task subscribe(string finger, string email, string name, bool first_run) =>
		call("subscribe.php", ("finger", finger), ("email", email), ("name", name), ("first_run", first_run ? 1 : 0));

	// "john.smith@x.com" gives "John Smith".
	public static string email_to_name(string email) =>
		string.Join(" ", email.Split('@')[0].Split(new[] { '.', '_', '-', '+' }, StringSplitOptions.RemoveEmptyEntries)
		                      .Select(w => char.ToUpper(w[0]) + w.Substring(1)));

	// The answer is three lines: link, text and button text. No link means no offer.
	public static async Task<(string link, string text, string button)> offer(string finger) {
		// Padding with three empty strings lets an empty answer from a failed call, or a short
		// one, still fill all three fields; the link then comes back empty.
		var lines = (await call("offer.php", ("finger", finger))).Split('\n').Select(l => l.Trim()).Concat(new[] { "", "", "" }).ToArray();
		return (lines[0], lines[1], lines[2]);
	}

	public static Task app_close(double spent_ms, double true_spent_ms, string project_name, double total_ms, int parts,
	                             int transitions, int export_count, int export_complete_count) =>
		call("app_close.php", ("finger", fingerprint.value()), ("spent_ms", spent_ms), ("true_spent_ms", true_spent_ms),
		     ("project", project_name), ("total_ms", total_ms), ("parts", parts), ("transitions", transitions),
		     ("exports", export_count), ("exports_complete", export_complete_count));
}
}
