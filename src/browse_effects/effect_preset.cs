namespace browse_effects {
// A text, shape or mask preset that the effect panes list and hand to the timeline.
public class effect_preset {
	public string id { get; set; } = "";
	public string name { get; set; } = "";
	public browse_effects2_view_model.view_type type { get; set; }
}
}
