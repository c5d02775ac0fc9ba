namespace common2 {
// An editing action the editor hands to the timeline.
public class global_action {
	public action_type type { get; set; }

	public enum action_type {
		undo, redo, copy, cut, paste, overwrite_paste, duplicate, delete, escape, blade, extract,
		ripple_delete_L, ripple_delete_R, prev_transition, next_transition, zoom_in, zoom_out
	}
}
}
