using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using common2;
using common2.settings;
using common2.util;

namespace audio {
// The vendor's preset music and sound effects, kept in the app's folder.
public class sounds {
	public static sounds inst { get; } = new();

	public static string presets_dir => dirs.root_dir + "presets" + Path.DirectorySeparatorChar;

	// The preset music files, once loaded.
	public IReadOnlyList<string> songs { get; private set; } = new List<string>();

	// Fetches the vendor's list ("music/a.mp3", "fx/b.wav"...) and each file not here yet, then
	// sets preset_sounds_loaded. A failed fetch leaves it unset.
	public async Task load_presets_async() {
		var names = (await server_util.call("presets.php")).Split('\n').Select(n => n.Trim()).Where(n => n != "").ToList();
		if (names.Count == 0)
			return;
		foreach (var name in names.Where(n => !File.Exists(presets_dir + n)))
			if (!await http_util.download_file(sett.inst.server_url + "presets/" + name, presets_dir + name))
				return;
		songs = names.Where(n => n.StartsWith("music/")).Select(n => presets_dir + n).ToList();
		global_state.inst.preset_sounds_loaded = true;
	}

	// Reads one song in ahead of its first play, off the UI thread.
	public Task load_one_preset_song() => Task.Run(() => {
		if (songs.Count > 0)
			File.ReadAllBytes(songs[0]);
	});
}
}
