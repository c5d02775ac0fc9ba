/*
 * Each event is a server call tagged with the install's fingerprint, a kind and a name.
 */
using common2.util;

namespace common2.stats {
// Usage events, sent to the vendor without waiting.
public static class track_event {
	public static void main_window(string name) => send("main_window", name);

	public static void click_pane(string name) => send("click_pane", name);

	public static void ping() => send("ping", "");

	/// <summary>
	/// The call's task is discarded, so failures go unnoticed; ping sends an empty name.
	/// </summary>
	static void send(string kind, string name) => _ = server_util.call("event.php", ("finger", fingerprint.value()), ("kind", kind), ("name", name));
}
}
