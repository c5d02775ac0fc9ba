using System;
using System.IO;
using System.Threading.Tasks;
using common2.util.version;
using Windows.Storage;
using Windows.System;

namespace common2.util {
public static class common_util {
#if DEBUG
	public static readonly bool is_debug = true;
#else
	public static readonly bool is_debug = false;
#endif

	public static string version_str() => app_version.current();

	public static bool meets_system_requirements() => Environment.Is64BitOperatingSystem && Environment.ProcessorCount >= 2;

	// Runs the action on the calling thread after ms.
	public static void postpone(Action action, int ms) =>
		Task.Delay(ms).ContinueWith(_ => action(), TaskScheduler.FromCurrentSynchronizationContext());

	// The path itself, or the first "name (n).ext" beside it that does not exist.
	public static string get_first_unused_file(string path) {
		var stem = Path.Combine(Path.GetDirectoryName(path)!, Path.GetFileNameWithoutExtension(path));
		for (int i = 1; File.Exists(path); i++)
			path = $"{stem} ({i}){Path.GetExtension(path)}";
		return path;
	}

	// Opens the file's folder in Explorer with the file selected.
	public static async Task open_and_select_file(string path) {
		var options = new FolderLauncherOptions();
		options.ItemsToSelect.Add(await StorageFile.GetFileFromPathAsync(path));
		await Launcher.LaunchFolderAsync(await StorageFolder.GetFolderFromPathAsync(Path.GetDirectoryName(path)), options);
	}
}
}
