using System;
using common2.util;
using common2.util.timer_util;
using Windows.UI.Xaml.Controls;

namespace feedback {
// The vendor's offer in the toolbar; the button opens its link.
public sealed partial class offer_buy_now_ctrl : UserControl {
	timer close_timer_;

	public offer_buy_now_view_model model { get; } = new();

	public offer_buy_now_ctrl() {
		InitializeComponent();
		model.PropertyChanged += (s, e) => {
			link_cmd.Content     = model.offer_text;
			link_cmd.NavigateUri = Uri.TryCreate(model.link, UriKind.Absolute, out var uri) ? uri : null;
		};
	}

	// Hides the offer after close_time_sec.
	public void init_offer_timer(int close_time_sec) {
		close_timer_ = new timer(() => {
			this.set_visible(false);
			close_timer_.is_enabled = false;
		}, "offer") { interval_ms = close_time_sec * 1000.0, is_enabled = true };
	}
}
}
