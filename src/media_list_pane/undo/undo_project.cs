using System.Collections.Generic;
using rel_controls_ui2.ui_project.project;

namespace media_list_pane.undo {
// The edit history of one project: a snapshot is taken before each edit, and undo or redo
// bring one back through replace_project. Another project starts a fresh history.
public class undo_project {
	public static undo_project inst { get; } = new();

	ui_video_project project_;
	readonly List<string> undo_ = new();
	readonly List<string> redo_ = new();

	public void clear_undo_project(ui_video_project p) {
		project_ = p;
		undo_.Clear();
		redo_.Clear();
	}

	public void save_state(ui_video_project p) {
		if (p != project_)
			clear_undo_project(p);
		undo_.Add(p.to_json());
		redo_.Clear();
	}

	public bool undo(ui_video_project p) => p == project_ && restore(undo_, redo_);

	public bool redo(ui_video_project p) => p == project_ && restore(redo_, undo_);

	bool restore(List<string> from, List<string> to) {
		if (from.Count == 0)
			return false;
		to.Add(project_.to_json());
		var snapshot = from[from.Count - 1];
		from.RemoveAt(from.Count - 1);
		project_.replace_project(ui_video_project.from_json(snapshot));
		return true;
	}
}
}
