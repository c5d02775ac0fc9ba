/*
 * Holds only whether the help pane is visible, without notification.
 */
namespace basic_ui_complete.help {
public class youtube_help_view_model {
	public bool is_visible { get; set; }
}
}
