namespace common2.util.version {
public static class setup_kit_util {
	// "major.minor.build" of this app.
	public static string current_version() => typeof(setup_kit_util).Assembly.GetName().Version!.ToString(3);
}
}
