using rel_controls_ui2.ui_project.media;

namespace rel_controls_ui2.ui_project.effect {
// A text or shape preset from the effect panes.
public class ui_effect : media_timeline_item {
	public string effect_id { get; set; } = "";
}
}
