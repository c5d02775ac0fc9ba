/*
 * Export pane view: shows the model's progress in a bar and forwards the save and back clicks.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace video_pane.save_video {
public sealed partial class save_video_ctrl : UserControl {
	public save_video_view_model model { get; } = new();

	public save_video_ctrl() {
		InitializeComponent();
		// Any property change, not only progress, rewrites the bar value.
		model.PropertyChanged += (s, e) => progress_bar.Value = model.progress;
	}

	async void save_click(object sender, RoutedEventArgs e) => await model.save_video();

	void back_click(object sender, RoutedEventArgs e) => model.go_back = true;
}
}
