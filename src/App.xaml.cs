using System.IO;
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
	}

	protected override void OnLaunched(LaunchActivatedEventArgs e) {
		configure_log();
		global_state.inst.exit_app = Exit;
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
		BasicConfigurator.Configure(LogManager.GetRepository(typeof(App).Assembly), file);
	}

	async void on_suspending(object sender, SuspendingEventArgs e) {
		var deferral = e.SuspendingOperation.GetDeferral();
		if ((Window.Current.Content as Frame)?.Content is main.main_ui_window window) {
			await window.close();
			window.Dispose();
		}
		deferral.Complete();
	}
}
}
