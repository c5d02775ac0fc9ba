using System;

namespace common2.util.version {
public static class app_version {
	// "major.minor.build" of this app.
	public static string current() => typeof(app_version).Assembly.GetName().Version!.ToString(3);

	// False when either is no version.
	public static bool is_newer(string offered, string current) =>
		Version.TryParse(offered, out var o) && Version.TryParse(current, out var c) && o > c;
}
}
