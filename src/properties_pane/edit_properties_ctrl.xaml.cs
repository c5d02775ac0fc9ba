/*
 * Builds the properties pane by hand from its view model. Each model change rebuilds one name box
 * and one times line per item. The keyframe buttons only set request flags on the model, and other
 * code acts on them.
 */
using rel_controls_ui2.interactive_tutorial;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace properties_pane {
// The selected items: a name box (where the project has names) and their times.
public sealed partial class edit_properties_ctrl : UserControl {
	public edit_properties_view_model model { get; } = new();

	public edit_properties_ctrl() {
		InitializeComponent();
		// Any property change rebuilds the rows, including the request flags that this control
		// sets itself.
		model.PropertyChanged += (s, e) => refresh();
		refresh();
	}

	public void refresh() {
		IsEnabled    = model.enabled;
		// ms is in milliseconds, so 1500 shows as "at 1.50 s".
		ms_text.Text = $"at {model.ms / 1000:0.00} s";
		rows.Children.Clear();
		foreach (var item in model.items) {
			var name = new TextBox { Text = item.name, IsEnabled = model.has_name };
			name.LostFocus += (s, e) => {
				// An unchanged name on focus loss is ignored, so tabbing through a box does not
				// raise needs_save.
				if (item.name == name.Text) return;
				item.name        = name.Text;
				// Setting needs_save also rebuilds every row through the PropertyChanged handler
				// above.
				model.needs_save = true;
			};
			rows.Children.Add(name);
			// Shows the start and the length in seconds: start 2000 and length 500 give "2.00 s
			// +0.50 s".
			rows.Children.Add(new TextBlock { Text = $"{item.start_ms / 1000:0.00} s +{item.length_ms / 1000:0.00} s, {item.keyframes.Count} keyframes" });
		}
	}

	void add_keyframe_click(object sender, RoutedEventArgs e) => model.wants_add_keyframe = true;

	void del_keyframe_click(object sender, RoutedEventArgs e) => model.wants_del_keyframe = true;

	public void register_interactive_tutorial_ctrls() => tutorial_ctrl_holder.inst.register_ctrl_by_name(add_keyframe_cmd, "properties.add_keyframe");
}
}
