using System.IO;
using System.Threading.Tasks;
using basic_ui.interactive_tutorial;
using common2.settings;
using common2.util;
using rel_controls_ui2.ui_project.project;

namespace startup {
// What the editor opens with: the project, whether it is new, and the tutorial to run on it.
public class startup_info {
	public ui_video_project project { get; set; }
	public bool is_new_project { get; set; }
	public tutorial_info tutorial { get; set; }

	// Opens the last edited project when its file is there.
	public async Task<bool> try_preload() {
		var file = dirs.projects_dir + sett.inst.last_edited_project_name;
		if (sett.inst.last_edited_project_name == "" || !File.Exists(file))
			return false;
		project = ui_video_project.from_json(await Task.Run(() => File.ReadAllText(file)));
		return true;
	}
}
}
