using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;

namespace rel_controls_ui2.util {
// On the first run the window opens before the launch size asked for applies: once the page is
// loaded, the next size change brings the window to that size, once.
public class try_resize_main_window {
	readonly Page page_;
	bool done_;

	public try_resize_main_window(Page page) {
		page_ = page;
	}

	public void OnWindowSizeChanged(object sender, WindowSizeChangedEventArgs e) {
		if (done_ || !page_.IsLoaded) return;
		done_ = true;
		ApplicationView.GetForCurrentView().TryResizeView(ApplicationView.PreferredLaunchViewSize);
	}
}
}
