/*
 * Starts the editor: at launch it sets up logging, gives global_state an exit action, starts
 * loading preset sounds without waiting, and puts main_ui_window in the window's frame. Suspending
 * and exiting both go through close_window, which disposes the main window and then awaits its
 * close. Resuming turns hotkeys back on and navigates to a new main window.
 */
using System.IO;
using System.Threading.Tasks;
using audio;
using common2;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace edit_ui {
sealed partial class App : Application {
	public App() {
		InitializeComponent();
		Suspending += on_suspending;
		// A fresh window reopens the project that the suspend saved. Resuming is not raised on the
		// UI thread.
		Resuming   += (s, o) => global_state.inst.begin_invoke(() => {
			global_state.inst.can_use_hotkeys = true;
			(Window.Current.Content as Frame)?.Navigate(typeof(main.main_ui_window));
		});
	}

	protected override void OnLaunched(LaunchActivatedEventArgs e) {
		configure_log();
		global_state.inst.exit_app = async () => {
			await close_window();
			Exit();
		};
		// Not awaited, so launch goes on while presets download; a failed fetch only leaves
		// preset_sounds_loaded unset.
		_ = sounds.inst.load_presets_async();
		if (Window.Current.Content is not Frame frame) {
			frame                  = new Frame();
			Window.Current.Content = frame;
		}
		if (frame.Content == null)
			frame.Navigate(typeof(main.main_ui_window), e.Arguments);
		Window.Current.Activate();
	}

	// One rolling log file in the app's local folder; exception_util sends it.
	static void configure_log() {
		var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
		layout.ActivateOptions();
		var file = new RollingFileAppender {
			File = Path.Combine(ApplicationData.Current.LocalFolder.Path, "log.txt"), AppendToFile = true,
			MaxSizeRollBackups = 1, MaximumFileSize = "5MB", Layout = layout
		};
		file.ActivateOptions();
		// Configures this assembly's repository, which is the one exception_util reads the file
		// appender's path from.
		BasicConfigurator.Configure(LogManager.GetRepository(typeof(App).Assembly), file);
	}

	async void on_suspending(object sender, SuspendingEventArgs e) {
		// The deferral holds off suspension until close_window has finished all its awaits.
		var deferral = e.SuspendingOperation.GetDeferral();
		await close_window();
		deferral.Complete();
	}

	// Saves first: telling the vendor may take long.
	static async Task close_window() {
		if ((Window.Current.Content as Frame)?.Content is main.main_ui_window window) {
			window.Dispose();
			await window.close();
		}
	}
}
}
