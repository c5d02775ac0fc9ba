using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using common2.util;
using Newtonsoft.Json;

namespace select_media.cache {
// What the media pane learns about media files (their length), kept between runs.
public class media_cache {
	static string file => dirs.root_dir + "media_cache.json";

	public static media_cache inst { get; } = File.Exists(file) ? JsonConvert.DeserializeObject<media_cache>(File.ReadAllText(file)) : new media_cache();

	public Dictionary<string, double> length_ms { get; set; } = new();

	public Task save_async() {
		var text = JsonConvert.SerializeObject(this);
		return Task.Run(() => File.WriteAllText(file, text));
	}
}
}
