/*
 * Binds the stock pane to its view model: submitting the search box runs a search, and
 * double-tapping a listed name downloads it.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace basic_ui.pexels {
public sealed partial class pexels_ctrl : UserControl {
	public pexels_view_model model { get; } = new();

	public pexels_ctrl() {
		InitializeComponent();
		DataContext = model;
	}

	async void query_submitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs e) => await model.search(sender.Text);

	async void list_double_tapped(object sender, DoubleTappedRoutedEventArgs e) {
		// Non-string selections and an empty selection do nothing.
		if (list.SelectedItem is string name) await model.download(name);
	}
}
}
