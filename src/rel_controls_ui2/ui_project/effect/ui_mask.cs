using System.Collections.Generic;
using rel_controls_ui2.ui_project.media;

namespace rel_controls_ui2.ui_project.effect {
// A mask preset; its sub items are the media it applies to.
public class ui_mask : ui_effect {
	public List<media_timeline_item> sub_items { get; set; } = new();
}
}
