using common2.util.enums;

namespace rel_controls_ui2.ui_project.project {
public class project_meta_properties {
	public platform cur_platform { get; set; } = new();

	// The social platform the video is made for.
	public class platform {
		public platform_type type { get; set; }
	}
}
}
