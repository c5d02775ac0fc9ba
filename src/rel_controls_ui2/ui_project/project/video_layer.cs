using System.Collections.Generic;
using rel_controls_ui2.ui_project.media;

namespace rel_controls_ui2.ui_project.project {
// A guide layer is seen while editing and hidden while a video is saved.
public class video_layer {
	public List<media_timeline_item> items { get; set; } = new();
	public bool is_visible { get; set; } = true;
	public bool is_guide { get; set; }

	public int item_count() => items.Count;
}
}
