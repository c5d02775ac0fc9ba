/*
 * Records which of two buttons the user pressed, for a caller to poll.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace startup {
public sealed partial class not_enough_system_requirements_ctrl : UserControl {
	public not_enough_system_requirements_ctrl() {
		InitializeComponent();
	}

	public bool pressed_button { get; private set; }
	public bool wants_continue { get; private set; }

	/// <summary>
	/// Continue sets both flags and exit sets only pressed_button, so pressed_button with
	/// wants_continue false means exit.
	/// </summary>
	void continue_click(object sender, RoutedEventArgs e) => wants_continue = pressed_button = true;

	void exit_click(object sender, RoutedEventArgs e) => pressed_button = true;
}
}
