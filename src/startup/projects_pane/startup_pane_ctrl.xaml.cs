/*
 * Startup page that forwards create, open and tutorial clicks to its view model. Its title depends
 * on whether tutorials are being run.
 */
using basic_ui.interactive_tutorial;
using common2.util.enums;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace startup.projects_pane {
public sealed partial class startup_pane_ctrl : UserControl {
	public startup_pane_view_model model { get; } = new();

	public startup_pane_ctrl(startup_run_type type) {
		InitializeComponent();
		DataContext     = model;
		// Any run type other than tutorials gets the open-or-create title.
		title_text.Text = type == startup_run_type.tutorials ? "Well done! Pick the next tutorial" : "Open or create a project";
	}

	public bool go_next => model.go_next;

	/// <summary>
	/// The typed name is trimmed before create, so surrounding spaces are dropped.
	/// </summary>
	void create_click(object sender, RoutedEventArgs e) => model.create(name_box.Text.Trim());

	/// <summary>
	/// Project list items are strings and are passed to open as they are.
	/// </summary>
	void project_click(object sender, ItemClickEventArgs e) => model.open((string)e.ClickedItem);

	void tutorial_click(object sender, ItemClickEventArgs e) {
		var tutorial = (tutorial_info)e.ClickedItem;
		// Creating from a tutorial names the new project after the tutorial.
		model.create(tutorial.name, tutorial);
	}
}
}
