using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.System;

namespace common2.util.version {
// Asks the vendor for a newer version and downloads its setup kit into the app's folder.
public static class setup_kit_util {
	static string kit_file => dirs.root_dir + "update" + Path.DirectorySeparatorChar + "setup_kit.msixbundle";

	// The answer is the newest version and, on its second line, the kit's address.
	public static async Task download_update_task() {
		var answer  = (await server_util.call("version.php", ("version", app_version.current()))).Split('\n');
		var version = answer[0].Trim();
		if (answer.Length < 2 || !app_version.is_newer(version, app_version.current())) {
			// A kit left from an earlier update is not launched again.
			if (has_update_downloaded_locally())
				File.Delete(kit_file);
			return;
		}
		if (await http_util.download_file(answer[1].Trim(), kit_file))
			global_state.inst.begin_invoke(() => global_state.inst.update_text = "Update to " + version);
	}

	public static bool has_update_downloaded_locally() => File.Exists(kit_file);

	public static async Task<bool> launch_update_kit() => await Launcher.LaunchFileAsync(await StorageFile.GetFileFromPathAsync(kit_file));
}
}
