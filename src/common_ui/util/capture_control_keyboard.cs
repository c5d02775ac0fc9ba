using System;
using common2;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace common_ui.util {
// The window's keys: at each key down, reads the Ctrl and Alt states from the window into
// global_state (the window raises no key event for Alt alone) and hands the key to key_down. A
// focused text box keeps its keys; unless capture_all_the_time, so does a hidden control.
public class capture_control_keyboard : IDisposable {
	readonly CoreWindow window_ = Window.Current.CoreWindow;
	readonly UIElement ctrl_;

	public capture_control_keyboard(UIElement ctrl) {
		ctrl_            =  ctrl;
		window_.KeyDown += on_key_down;
	}

	public Action<key_event> key_down { get; set; }
	public bool capture_all_the_time { get; set; }

	void on_key_down(CoreWindow sender, KeyEventArgs a) {
		global_state.inst.is_ctrl_pressed = window_.GetKeyState(VirtualKey.Control).HasFlag(CoreVirtualKeyStates.Down);
		global_state.inst.is_alt_pressed  = window_.GetKeyState(VirtualKey.Menu).HasFlag(CoreVirtualKeyStates.Down);
		if (FocusManager.GetFocusedElement() is TextBox || (!capture_all_the_time && ctrl_.Visibility != Visibility.Visible))
			return;
		key_down?.Invoke(new key_event { VirtualKey = a.VirtualKey });
	}

	public void Dispose() => window_.KeyDown -= on_key_down;

	public class key_event {
		public VirtualKey VirtualKey { get; set; }
	}
}
}
