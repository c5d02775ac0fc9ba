/*
 * Draws the video pane from its view model and forwards playback, export and keyboard seeking to
 * it. Every model change redraws the whole pane, and so does every item change passed to
 * item_property_changed.
 */
using System;
using common_ui.util;
using rel_controls_ui2.interactive_tutorial;
using rel_controls_ui2.ui_project.media;
using video.renderer;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace video_pane.video_pane {
// The video: its frames are drawn by the renderer (a stand-in that shows them as text).
public sealed partial class video_pane_ctrl : UserControl {
	public video_pane_view_model model { get; } = new();

	public video_pane_ctrl() {
		InitializeComponent();
		model.PropertyChanged += (s, e) => refresh();
		refresh();
	}

	void refresh() {
		// Width follows height and ratio: a height of 270 at 16/9 gives a width of 480.
		frame.Width        = frame.Height * model.video_ratio;
		frame_text.Text    = model.display_text();
		// Shows times in seconds: position 1500 and total 60000 read "1.50 / 60.00 s".
		time_text.Text     = $"{model.position_ms / 1000:0.00} / {model.total_ms / 1000:0.00} s, {model.play_quality}";
		play_cmd.IsChecked = model.is_playing;
	}

	void play_click(object sender, RoutedEventArgs e) => model.toggle_play();

	void pointer_entered(object sender, PointerRoutedEventArgs e) => model.is_hovered = true;

	void pointer_exited(object sender, PointerRoutedEventArgs e) => model.is_hovered = false;

	public void toggle_play() => model.toggle_play();

	public void try_start_play() => model.try_start_play();

	public void stop_play() => model.stop_play();

	/// <summary>
	/// Only raises create_video_click; a listener on the model starts the export.
	/// </summary>
	public void export_video() => model.create_video_click = true;

	public video_renderer play_effect() => video_renderer.inst;

	public void item_property_changed(media_timeline_item item, string property_name) => refresh();

	// Left and Right move a frame, Up and Down a second.
	public void CoreWindow_KeyDown(capture_control_keyboard.key_event args) {
		// At 30 fps one frame is about 33.3 ms. Without a project, 30 is used.
		var frame_ms = 1000 / (model.project?.frame_rate ?? 30);
		var step = args.VirtualKey switch {
			VirtualKey.Left  => -frame_ms,
			VirtualKey.Right => frame_ms,
			VirtualKey.Up    => 1000,
			VirtualKey.Down  => -1000,
			_                => 0
		};
		// Keeps the position between 0 and total_ms: Down at 400 ms gives 0. Any other key steps
		// 0.
		model.position_ms = Math.Max(0, Math.Min(model.total_ms, model.position_ms + step));
	}

	/// <summary>
	/// Makes the play button findable by tutorials under this name.
	/// </summary>
	public void register_interactive_tutorial_ctrls() => tutorial_ctrl_holder.inst.register_ctrl_by_name(play_cmd, "video.play");
}
}
