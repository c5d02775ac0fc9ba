using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

namespace basic_ui_complete.util {
public static class ctrl_util {
	// A toggle button counts as used when checked; a list's container by the toggle button it holds.
	public static bool is_tutorial_ctrl_checked(object ctrl) => ctrl switch {
		ToggleButton toggle => toggle.IsChecked == true,
		DependencyObject d when VisualTreeHelper.GetChildrenCount(d) > 0 => is_tutorial_ctrl_checked(VisualTreeHelper.GetChild(d, 0)),
		_ => false
	};
}
}
