/*
 * Draws the project on a canvas: a 40-pixel row per layer, a box per item and a red playhead line,
 * all rebuilt whenever the project, the playhead or the zoom changes. Pointer input becomes model
 * state: moving sets mouse_ms, and dropped storage items go to model.dropped_files. The public
 * methods forward the editor's commands to timeline_view_model, wrapping those the editor awaits
 * in completed tasks. Keyboard capture exists only between Loaded and Unloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using browse_effects;
using common_ui.util;
using common2.util;
using common2.util.enums;
using rel_controls_ui2.interactive_tutorial;
using rel_controls_ui2.ui_project.project;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace media_list_pane.timeline {
// The project's items by layer, a row each, and the playhead. A click moves the playhead and
// selects the item under it; with the blade tool it splits there.
public sealed partial class timeline_pane : UserControl {
	/// <summary>
	/// Drawing places layer l at l * row_height, and a press maps Y back with the same value, so
	/// both follow any change here.
	/// </summary>
	const double row_height = 40;

	/// <summary>
	/// Created on Loaded and disposed on Unloaded, so the window's key handler is detached while
	/// the pane is out of the visual tree.
	/// </summary>
	capture_control_keyboard capture_;
	bool pointer_over_;

	public timeline_view_model model { get; } = new();

	// Nothing on the timeline asks for platform music: this stays unraised.
	public event Action<string> platform_music_to_timeline;

	public timeline_pane() {
		InitializeComponent();
		DataContext              =  model;
		quality_ctrl.ItemsSource =  Enum.GetNames(typeof(play_quality_type));
		model.PropertyChanged    += model_changed;
		// pointer_over_ gates the Space shortcut in key_down.
		PointerEntered           += (s, e) => pointer_over_ = true;
		PointerExited            += (s, e) => pointer_over_ = false;
		// Each Loaded creates a fresh capture, which the matching Unloaded disposes.
		Loaded                   += (s, e) => capture_ = new capture_control_keyboard(this) { key_down = key_down };
		Unloaded                 += (s, e) => capture_.Dispose();
	}

	// Space plays and pauses while the pointer is over the timeline; main_ui_ctrl leaves it here.
	void key_down(capture_control_keyboard.key_event a) {
		// capture_control_keyboard already drops keys while a text box has focus or this pane is
		// hidden.
		if (a.VirtualKey == VirtualKey.Space && pointer_over_)
			model.is_playing = !model.is_playing;
	}

	void model_changed(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(model.project):
			// Item changes and any project property change both redraw the whole canvas.
			new monitor_video_project(model.project) { on_item_change = (i, n) => draw() };
			model.project.PropertyChanged += (s, pe) => draw();
			draw();
			break;
		case nameof(model.playhead_ms):
		case nameof(model.px_per_ms):
			draw();
			break;
		}
	}

	void draw() {
		if (model.project == null) return;
		var px = model.px_per_ms;
		// Clearing first removes the old boxes and playhead, since everything is re-added below.
		canvas.Children.Clear();
		var layers = model.project.layers;
		for (int l = 0; l < layers.Count; l++) {
			foreach (var item in layers[l].items) {
				// Boxes are at least 2 px wide so very short items stay visible and clickable; at
				// the default 0.05 px/ms a 5000 ms item is 250 px wide. The height leaves a 4 px
				// gap between rows.
				var box = new Border {
					Width      = Math.Max(item.length_ms * px, 2), Height = row_height - 4,
					Background = new SolidColorBrush(item.is_selected ? Colors.SteelBlue : Colors.DimGray),
					Child      = new TextBlock { Text = $"{item.name} {item.start_ms / 1000:0.0}s +{item.length_ms / 1000:0.0}s", FontSize = 11 }
				};
				// X is time multiplied by zoom, so an item starting at 2000 ms sits at 100 px when
				// the zoom is 0.05 px/ms.
				Canvas.SetLeft(box, item.start_ms * px);
				Canvas.SetTop(box, l * row_height);
				canvas.Children.Add(box);
			}
		}
		// The canvas is at least one row high, so an empty project still has room for the
		// playhead.
		canvas.Height = Math.Max(layers.Count, 1) * row_height;
		// Ten extra seconds of width past the end leave room to click or drop beyond the last
		// item.
		canvas.Width  = (model.project.total_ms() + 10000) * px;
		// The playhead is added last so it draws above the item boxes.
		var playhead = new Rectangle { Width = 2, Height = canvas.Height, Fill = new SolidColorBrush(Colors.Red) };
		Canvas.SetLeft(playhead, model.playhead_ms * px);
		canvas.Children.Add(playhead);
	}

	/// <summary>
	/// Inverts the drawing scale: X = 100 at 0.05 px/ms gives 2000 ms, and a negative X clamps to
	/// 0.
	/// </summary>
	double ms_at(PointerRoutedEventArgs e) => Math.Max(0, e.get_position(canvas).X / model.px_per_ms);

	void canvas_pointer_moved(object sender, PointerRoutedEventArgs e) {
		model.mouse_ms = ms_at(e);
		model.hovering = true;
	}

	void canvas_pointer_exited(object sender, PointerRoutedEventArgs e) => model.hovering = false;

	void canvas_pointer_pressed(object sender, PointerRoutedEventArgs e) {
		var ms    = ms_at(e);
		// A press below the last row gives an index with no layer, which ElementAtOrDefault turns
		// into a null item.
		var layer = (int)(e.get_position(canvas).Y / row_height);
		// An item covers its start inclusive to its end exclusive, so a press exactly on a cut
		// picks the right-hand item.
		var item  = model.project.layers.ElementAtOrDefault(layer)?.items.FirstOrDefault(i => i.start_ms <= ms && ms < i.end_ms());
		// mouse_ms is set before the blade branch because blade_here splits at mouse_ms.
		model.mouse_ms = ms;
		if (model.tool == timeline_tool_action_type.blade && item != null) {
			model.blade_here();
			return;
		}
		// A press on empty space selects null, which clears the selection, and still moves the
		// playhead.
		model.select(item);
		model.playhead_ms = ms;
	}

	/// <summary>
	/// Every drag is accepted as a copy; canvas_drop then keeps only storage items and ignores
	/// other formats.
	/// </summary>
	void canvas_drag_over(object sender, DragEventArgs e) => e.AcceptedOperation = DataPackageOperation.Copy;

	async void canvas_drop(object sender, DragEventArgs e) {
		if (e.DataView.Contains(StandardDataFormats.StorageItems))
			model.dropped_files = (await e.DataView.GetStorageItemsAsync()).ToList<object>();
	}

	void music_click(object sender, RoutedEventArgs e) => model.wants_edit_music = true;

	/// <summary>
	/// These wrappers run synchronously and return completed tasks for callers that await them.
	/// </summary>
	public Task double_click(object x) {
		model.double_click(x);
		return Task.CompletedTask;
	}

	public Task add_media_at_end(object x) {
		model.add_media_at_end(x);
		return Task.CompletedTask;
	}

	public Task undo() => Task.FromResult(model.undo());

	public Task redo() => Task.FromResult(model.redo());

	public void start_sub_segment() => model.start_sub_segment();

	public void end_sub_segment() => model.end_sub_segment();

	public void blade_here() => model.blade_here();

	public void go_to_start() => model.playhead_ms = 0;

	/// <summary>
	/// Scrolls so the playhead sits mid-viewport. A playhead at 20000 ms and 0.05 px/ms is 1000 px,
	/// so an 800 px viewport gets offset 600. Passing null keeps the vertical offset and the zoom.
	/// </summary>
	public void bring_playhead_into_center_of_view() => scroll.ChangeView(model.playhead_ms * model.px_per_ms - scroll.ViewportWidth / 2, null, null);

	// The timeline has no effect browsers of its own.
	public IEnumerable<browse_effects2_ctrl> browse_effects_ctrls() => Enumerable.Empty<browse_effects2_ctrl>();

	/// <summary>
	/// Containers exist only once the tool list has generated them, so tools without one are
	/// skipped. Each container is registered as "timeline." plus its tool type.
	/// </summary>
	public void register_interactive_tutorial_ctrls() {
		foreach (var tool in model.tools)
			if (tools_ctrl.ContainerFromItem(tool) is FrameworkElement ctrl)
				tutorial_ctrl_holder.inst.register_ctrl_by_name(ctrl, "timeline." + tool.type);
	}
}
}
