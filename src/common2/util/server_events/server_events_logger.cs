namespace common2.util.server_events {
public class server_events_logger {
	public static server_events_logger inst { get; } = new();

	// Blocks until the vendor has the event: callers run it off the UI thread.
	public void on_close(string project_name, double total_ms) =>
		server_util.call("close.php", ("finger", fingerprint.value()), ("project", project_name), ("total_ms", total_ms)).GetAwaiter().GetResult();
}
}
