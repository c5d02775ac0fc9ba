using System;
using common2.util;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace basic_ui.start_offer {
// The vendor's offer, shown once two tutorials are done; it stays hidden when there is none.
public sealed partial class grab_offer_ctrl : UserControl {
	public grab_offer_ctrl() {
		InitializeComponent();
	}

	async void on_loaded(object sender, RoutedEventArgs e) {
		var (link, text, button) = await server_util.offer(fingerprint.value());
		this.set_visible(Uri.TryCreate(link, UriKind.Absolute, out var uri));
		offer_text.Text        = text;
		offer_link.Content     = button;
		offer_link.NavigateUri = uri;
	}

	void close_click(object sender, RoutedEventArgs e) => this.set_visible(false);
}
}
