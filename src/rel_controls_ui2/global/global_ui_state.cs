/*
 * Holds, in one shared instance, the project currently being edited.
 */
using rel_controls_ui2.ui_project.project;

namespace rel_controls_ui2.@global {
public class global_ui_state {
	public static global_ui_state inst { get; } = new();

	public ui_video_project edited_project { get; set; }
}
}
