using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using rel_controls_ui2.ui_project.media;

namespace rel_controls_ui2.ui_project.project {
// Reports each property change of each item of a project. The item set is read again on every
// change of the project, so added items are watched and removed ones are let go.
// An item already selected when first watched is reported as a change of is_selected.
public class monitor_video_project {
	readonly ui_video_project project_;
	readonly HashSet<media_timeline_item> items_ = new();

	public Action<media_timeline_item, string> on_item_change;

	public monitor_video_project(ui_video_project project) {
		project_                 =  project;
		project.PropertyChanged += (s, e) => sync();
		sync();
	}

	void sync() {
		var now = new HashSet<media_timeline_item>(project_.items_with_transitions());
		foreach (var item in items_.Where(i => !now.Contains(i)).ToList()) {
			item.PropertyChanged -= item_changed;
			items_.Remove(item);
		}
		foreach (var item in now.Where(items_.Add)) {
			item.PropertyChanged += item_changed;
			if (item.is_selected)
				item_changed(item, new PropertyChangedEventArgs(nameof(item.is_selected)));
		}
	}

	void item_changed(object sender, PropertyChangedEventArgs e) => on_item_change?.Invoke((media_timeline_item)sender, e.PropertyName);
}
}
