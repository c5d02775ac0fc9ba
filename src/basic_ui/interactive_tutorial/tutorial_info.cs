namespace basic_ui.interactive_tutorial {
// A tutorial the user can run from the project picker.
public class tutorial_info {
	public string name { get; set; } = "";
}
}
