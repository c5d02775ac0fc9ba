/*
 * Loading pane whose bindings read the progress and message from its own view model.
 */
using Windows.UI.Xaml.Controls;

namespace basic_ui_complete.loading {
public sealed partial class loading_animation_ctrl : UserControl {
	public loading_animation_view_model model { get; } = new();

	public loading_animation_ctrl() {
		InitializeComponent();
		DataContext = model;
	}
}
}
