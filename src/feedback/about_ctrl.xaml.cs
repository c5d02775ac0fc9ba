using System;
using System.Threading.Tasks;
using common2.util;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace feedback {
// The version, and the buttons for what the editor hands in.
public sealed partial class about_ctrl : UserControl {
	public Action send_logs;
	public Func<Task> export;

	public about_ctrl() {
		InitializeComponent();
		version_text.Text = "Version " + common_util.version_str();
	}

	void send_logs_click(object sender, RoutedEventArgs e) => send_logs?.Invoke();

	async void export_click(object sender, RoutedEventArgs e) => await export();
}
}
