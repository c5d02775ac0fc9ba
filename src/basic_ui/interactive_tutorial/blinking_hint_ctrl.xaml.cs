/*
 * Shows a hint text as a blinking button placed at a given point by its left and top margin, and
 * stops the blinking before hiding.
 */
using basic_ui_complete.util;
using common2.util;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace basic_ui.interactive_tutorial {
// A blinking hint placed at a point of the tutorial's top control.
public sealed partial class blinking_hint_ctrl : UserControl {
	readonly blinking_ctrl blink_;

	public blinking_hint_ctrl() {
		InitializeComponent();
		// blinking_ctrl stops after blink_time_ms, and 60 * 60 * 1000 is 3,600,000 ms, so each
		// show blinks for an hour.
		blink_ = new blinking_ctrl(hint) { blink_time_ms = 60 * 60 * 1000 };
	}

	public void show(string text, Point at) {
		hint.Content       = text;
		Margin             = new Thickness(at.X, at.Y, 0, 0);
		this.set_visible(true);
		blink_.is_blinking = true;
	}

	public void hide() {
		blink_.is_blinking = false;
		this.set_visible(false);
	}
}
}
