/*
 * Collects an email and submits it through the view model, whose go_next the caller reads.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace startup {
public sealed partial class welcome_screen_ctrl : UserControl {
	public welcome_screen_view_model model { get; } = new();

	public welcome_screen_ctrl() {
		InitializeComponent();
		DataContext = model;
	}

	public bool go_next => model.go_next;
	public string email => model.email;

	async void continue_click(object sender, RoutedEventArgs e) {
		// The address is trimmed before submit, so surrounding spaces are not sent.
		model.email = email_box.Text.Trim();
		await model.submit();
	}
}
}
