/*
 * Toggles a button's opacity on a 500 ms timer until blink_time_ms has passed, then stops and
 * leaves it fully opaque.
 */
using System;
using common2.util.timer_util;
using Windows.UI.Xaml.Controls;

namespace basic_ui_complete.util {
// Blinks a button for blink_time_ms once is_blinking is set.
public class blinking_ctrl {
	readonly Button button_;
	readonly timer timer_;
	DateTime end_;

	public blinking_ctrl(Button button) {
		button_ = button;
		timer_  = new timer(blink, "blink") { interval_ms = 500 };
	}

	public double blink_time_ms { get; set; } = 5000;

	public bool is_blinking {
		get => timer_.is_enabled;
		set {
			// Every set, false included, restarts the end time and restores full opacity, so
			// setting true again blinks for the whole time anew.
			end_               = DateTime.Now.AddMilliseconds(blink_time_ms);
			timer_.is_enabled  = value;
			button_.Opacity    = 1;
		}
	}

	void blink() {
		// With the default 5000 ms this toggles about ten times; the final set to false restores
		// opacity 1.
		if (DateTime.Now > end_) is_blinking = false;
		else button_.Opacity = button_.Opacity < 1 ? 1 : 0.3;
	}
}
}
