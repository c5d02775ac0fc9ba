using System;
using common2;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace common_ui.util {
// The window's keys: keeps global_state's Ctrl and Alt flags current and hands each key down to
// key_down. Unless capture_all_the_time, keys are handed on only while the control
// shows and no text box has the focus.
public class capture_control_keyboard : IDisposable {
	readonly CoreWindow window_ = Window.Current.CoreWindow;
	readonly UIElement ctrl_;

	public capture_control_keyboard(UIElement ctrl) {
		ctrl_            =  ctrl;
		window_.KeyDown += on_key_down;
		window_.KeyUp   += on_key_up;
	}

	public Action<key_event> key_down { get; set; }
	public bool capture_all_the_time { get; set; }

	void on_key_down(CoreWindow sender, KeyEventArgs a) {
		set_modifiers(a.VirtualKey, true);
		if (!capture_all_the_time && (FocusManager.GetFocusedElement() is TextBox || ctrl_.Visibility != Visibility.Visible))
			return;
		key_down?.Invoke(new key_event { VirtualKey = a.VirtualKey });
	}

	void on_key_up(CoreWindow sender, KeyEventArgs a) => set_modifiers(a.VirtualKey, false);

	static void set_modifiers(VirtualKey key, bool down) {
		if (key == VirtualKey.Control) global_state.inst.is_ctrl_pressed = down;
		if (key == VirtualKey.Menu) global_state.inst.is_alt_pressed = down;
	}

	public void Dispose() {
		window_.KeyDown -= on_key_down;
		window_.KeyUp   -= on_key_up;
	}

	public class key_event {
		public VirtualKey VirtualKey { get; set; }
	}
}
}
