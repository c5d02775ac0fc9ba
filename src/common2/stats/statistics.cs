/*
 * Both entry points go through report: log at Fatal or Error level, run the on_log_exception hook,
 * then post the message and exception text to the vendor's exception endpoint.
 */
using System;
using common2.util;
using log4net;

namespace common2.stats {
// Logs an exception, tells exception_util's listeners and reports it to the vendor.
public static class statistics {
	static readonly ILog logger = LogManager.GetLogger(typeof(statistics));

	public static void fatal(string msg, Exception e) => report(msg, e, true);

	public static void log(string msg, Exception e) => report(msg, e, false);

	static void report(string msg, Exception e, bool fatal) {
		if (fatal) logger.Fatal(msg, e);
		else logger.Error(msg, e);
		exception_util.on_log_exception?.Invoke();
		// Sent without waiting; fatal goes as 1 or 0, and the body is the message, a newline, then
		// the exception.
		_ = http_util.post_text(server_util.url("exception.php", ("finger", fingerprint.value()), ("fatal", fatal ? 1 : 0)), msg + "\n" + e);
	}
}
}
