using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using common2.settings;
using common2.util;
using rel_controls_ui2.@global;

namespace basic_ui.interactive_tutorial {
// A tutorial: steps, each naming a control of tutorial_ctrl_holder and a hint, and the media
// files it is done with.
public class tutorial_info {
	public string name { get; set; } = "";
	public List<step> steps { get; set; } = new();
	public List<string> media { get; set; } = new();

	// Fetches the media from the vendor into the edited project's folder.
	public async Task download_media_async() {
		var folder = global_ui_state.inst.edited_project.consolidated_project_folder;
		foreach (var file in media)
			await http_util.download_file(sett.inst.server_url + "tutorials/" + file, Path.Combine(folder, file));
	}

	public class step {
		public string ctrl { get; set; } = "";
		public string hint { get; set; } = "";
	}
}
}
