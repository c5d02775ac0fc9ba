using common2.util.splitter;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;

namespace basic_ui_complete.util {
public static class ctrl_util {
	// A toolbar pane counts as used when it is selected, a toggle button when it is checked.
	public static bool is_tutorial_ctrl_checked(object ctrl) => ctrl switch {
		FrameworkElement { DataContext: pane_item pane } => pane.is_selected,
		ToggleButton toggle => toggle.IsChecked == true,
		_ => false
	};
}
}
