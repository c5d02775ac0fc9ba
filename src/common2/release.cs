using log4net;

namespace common2 {
public static class release {
	static readonly ILog logger = LogManager.GetLogger(typeof(release));

	// Logs a failed assert and returns: callers test the condition themselves.
	public static void assert(bool condition) {
		if (!condition)
			logger.Error("assert failed: " + new System.Diagnostics.StackTrace());
	}
}
}
