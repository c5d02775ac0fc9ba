namespace rel_controls_ui2.ui_project.media {
// A media file on the timeline; offset_ms is where in the file the item starts playing.
public class ui_media_part : media_timeline_item {
	public string file { get; set; } = "";
	public double offset_ms { get; set; }
}
}
