/*
 * Holds the timeline's view state (playhead, zoom, hover, tools, play quality) and makes the edits
 * on the project's layers: cut, paste, duplicate, delete, blade, extract, ripple delete, keyframes
 * and adding media or presets. The editor's requests arrive through wants_action, which runs
 * act(), and the view reads results back through PropertyChanged. Items live either in a layer's
 * list or in a mask's sub_items, and list_of finds which list holds a given item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using browse_effects;
using common2;
using common2.util.enums;
using media_list_pane.undo;
using rel_controls_ui2.ui_project.effect;
using rel_controls_ui2.ui_project.media;
using rel_controls_ui2.ui_project.project;
using select_media.cache;
using action_type = common2.global_action.action_type;

namespace media_list_pane.timeline {
// The timeline's state, and the edits it makes on the project: each edit takes an undo snapshot
// first, ends with change_operation_complete and asks for the properties to be read again. Undo
// and redo are left to the editor, which calls undo() and redo().
public class timeline_view_model : INotifyPropertyChanged {
	// The length given to presets, and to media whose length the media pane has not cached.
	public const double default_length_ms = 5000;

	/// <summary>
	/// Holds clones taken at copy or cut, so later edits to the originals do not change what is
	/// pasted. paste clones again, so one copy can be pasted many times.
	/// </summary>
	List<media_timeline_item> clipboard_ = new();
	/// <summary>
	/// Set from the playhead by start_sub_segment and end_sub_segment, and null until set. Both are
	/// cleared after any extract request and on escape.
	/// </summary>
	double? mark_in_, mark_out_;

	public event PropertyChangedEventHandler PropertyChanged;

	public timeline_view_model() {
		// Each tool's handler unchecks the others when it becomes checked. The unchecked tools
		// then raise events of their own, but those do nothing because the tools are no longer
		// checked.
		foreach (var tool in tools)
			tool.PropertyChanged += (s, e) => {
				// One tool at a time.
				if (((timeline_tool)s).is_checked)
					foreach (var other in tools.Where(t => t != s)) other.is_checked = false;
			};
		// Checking the first tool after the handlers are attached leaves exactly one tool checked.
		tools[0].is_checked = true;
	}

	/// <summary>
	/// Creates one tool per enum value in declaration order, so tools[0] is the first value
	/// declared.
	/// </summary>
	public IReadOnlyList<timeline_tool> tools { get; } = Enum.GetValues(typeof(timeline_tool_action_type)).Cast<timeline_tool_action_type>()
	                                                          .Select(t => new timeline_tool { type = t }).ToList();

	/// <summary>
	/// Falls back to normal when no tool is checked.
	/// </summary>
	public timeline_tool_action_type tool => tools.FirstOrDefault(t => t.is_checked)?.type ?? timeline_tool_action_type.normal;

	ui_video_project project_;
	public ui_video_project project {
		get => project_;
		set {
			// The old project is unhooked before the new one is hooked, so only the current
			// project updates total_ms.
			if (value == project_) return;
			if (project_ != null) project_.PropertyChanged -= project_changed;
			project_ = value;
			project_.PropertyChanged += project_changed;
			// total_ms is read now and then refreshed each time the project reports
			// change_operation_complete.
			total_ms = project_.total_ms();
			on_property_changed();
			// A newly set project asks for an undo snapshot.
			wants_save_snapshot = true;
		}
	}

	void project_changed(object sender, PropertyChangedEventArgs e) {
		// Only completed operations recompute total_ms; other project property changes leave it
		// alone.
		if (e.PropertyName == nameof(project_.change_operation_complete))
			total_ms = project_.total_ms();
	}

	bool is_playing_;
	public bool is_playing {
		get => is_playing_;
		set {
			if (value == is_playing_) return;
			is_playing_ = value;
			on_property_changed();
		}
	}

	bool is_enabled_ = true;
	public bool is_enabled {
		get => is_enabled_;
		set {
			if (value == is_enabled_) return;
			is_enabled_ = value;
			on_property_changed();
		}
	}

	double playhead_ms_;
	public double playhead_ms {
		get => playhead_ms_;
		set {
			// Equal values are skipped, so timeline_pane does not redraw when the playhead has not
			// moved.
			if (value == playhead_ms_) return;
			playhead_ms_ = value;
			on_property_changed();
		}
	}

	double mouse_ms_;
	public double mouse_ms {
		get => mouse_ms_;
		set {
			if (value == mouse_ms_) return;
			mouse_ms_ = value;
			on_property_changed();
		}
	}

	bool hovering_;
	public bool hovering {
		get => hovering_;
		set {
			if (value == hovering_) return;
			hovering_ = value;
			on_property_changed();
		}
	}

	double total_ms_;
	public double total_ms {
		get => total_ms_;
		set {
			if (value == total_ms_) return;
			total_ms_ = value;
			on_property_changed();
		}
	}

	// Pixels a ms on screen.
	double px_per_ms_ = 0.05;
	/// <summary>
	/// At the default 0.05 px/ms one second is 50 px; each zoom step multiplies or divides this by
	/// 1.5.
	/// </summary>
	public double px_per_ms {
		get => px_per_ms_;
		set {
			if (value == px_per_ms_) return;
			px_per_ms_ = value;
			on_property_changed();
		}
	}

	int play_quality_index_;
	public int play_quality_index {
		get => play_quality_index_;
		set {
			if (value == play_quality_index_) return;
			play_quality_index_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set, the same value again included.
	IReadOnlyList<object> dropped_files_;
	// The dropped storage items.
	public IReadOnlyList<object> dropped_files {
		get => dropped_files_;
		set {
			dropped_files_ = value;
			on_property_changed();
		}
	}

	global_action wants_action_;
	public global_action wants_action {
		get => wants_action_;
		set {
			wants_action_ = value;
			on_property_changed();
			// PropertyChanged goes out before act runs, so listeners see the request before its
			// edit happens.
			act(value.type);
		}
	}

	// Items are not dragged and presets do not change here, so these two are never asked for.
	public bool wants_moving_preview => false;
	public bool wants_refresh_presets => false;

	bool wants_refresh_properties_;
	public bool wants_refresh_properties {
		get => wants_refresh_properties_;
		set {
			wants_refresh_properties_ = value;
			on_property_changed();
		}
	}

	bool wants_edit_music_;
	public bool wants_edit_music {
		get => wants_edit_music_;
		set {
			wants_edit_music_ = value;
			on_property_changed();
		}
	}

	bool wants_save_;
	public bool wants_save {
		get => wants_save_;
		set {
			wants_save_ = value;
			on_property_changed();
		}
	}

	bool wants_save_snapshot_;
	public bool wants_save_snapshot {
		get => wants_save_snapshot_;
		set {
			wants_save_snapshot_ = value;
			on_property_changed();
		}
	}

	bool add_keyframe_;
	public bool add_keyframe {
		get => add_keyframe_;
		set {
			add_keyframe_ = value;
			on_property_changed();
			// Any set, false included, adds a keyframe at the playhead.
			keyframe(true);
		}
	}

	bool del_keyframe_;
	public bool del_keyframe {
		get => del_keyframe_;
		set {
			del_keyframe_ = value;
			on_property_changed();
			// Any set, true included, removes the keyframe at the playhead.
			keyframe(false);
		}
	}

	/// <summary>
	/// The selection comes from items_no_transitions(), the same source that select() and edges()
	/// use.
	/// </summary>
	List<media_timeline_item> selected() => project_.items_no_transitions().Where(i => i.is_selected).ToList();

	void edit(Action a) {
		// The snapshot is taken before the change, so an undo returns to the state before this
		// edit.
		undo_project.inst.save_state(project_);
		a();
		project_.change_operation_complete();
		wants_refresh_properties = true;
	}

	void act(action_type type) {
		// The first selected item decides whether copy, cut, duplicate and delete run at all, and
		// it is the only item that blade and ripple delete act on.
		var selection = selected();
		var item      = selection.FirstOrDefault();
		switch (type) {
		case action_type.copy:
		case action_type.cut:
			if (item == null) break;
			// The clipboard is replaced only when something is selected, so a copy with nothing
			// selected keeps the old clipboard.
			clipboard_ = selection.Select(i => i.clone()).ToList();
			if (type == action_type.cut) edit(() => selection.ForEach(remove));
			break;
		case action_type.paste:
		case action_type.overwrite_paste:
			if (clipboard_.Count > 0) edit(() => paste(type == action_type.overwrite_paste));
			break;
		case action_type.duplicate:
			if (item == null) break;
			edit(() => {
				foreach (var i in selection) {
					var copy = i.clone();
					// Each copy goes right after its original in the same list: an original at
					// 1000 ms that is 3000 ms long gets a copy at 4000 ms. Because select() clears
					// all other items, only the last copy stays selected.
					move(copy, i.length_ms);
					list_of(i).Add(copy);
					select(copy);
				}
			});
			break;
		case action_type.delete:
			if (item != null) edit(() => selection.ForEach(remove));
			break;
		case action_type.blade:
			// Blade needs the playhead strictly inside the first selected item; on its start or
			// end nothing happens.
			if (item != null && item.start_ms < playhead_ms && playhead_ms < item.end_ms()) edit(() => split(item, playhead_ms));
			break;
		case action_type.extract:
			// When either mark is null the comparison is false, so extract runs only with both
			// marks set and in before out.
			if (mark_in_ < mark_out_) edit(() => extract(mark_in_.Value, mark_out_.Value, project_.layers));
			mark_in_ = mark_out_ = null;
			break;
		case action_type.ripple_delete_L:
		case action_type.ripple_delete_R:
			// Ripple delete skips mask sub items.
			if (item == null || item.is_sub_item) break;
			// L removes the span between the item's start and the playhead, and R the span between
			// its end and the playhead, in either order, only in layers holding the item. With a
			// start at 4000 and the playhead at 6000, L extracts 4000 to 6000 and pulls later
			// items back by 2000 ms.
			var edge = type == action_type.ripple_delete_L ? item.start_ms : item.end_ms();
			if (edge != playhead_ms) edit(() => extract(Math.Min(edge, playhead_ms), Math.Max(edge, playhead_ms), project_.layers.Where(l => l.items.Contains(item)).ToList()));
			break;
		case action_type.prev_transition:
			// DefaultIfEmpty keeps Max and Min from throwing: with no edge before, the playhead
			// goes to 0, and with none after, it stays put.
			playhead_ms = edges().Where(e => e < playhead_ms).DefaultIfEmpty(0).Max();
			break;
		case action_type.next_transition:
			playhead_ms = edges().Where(e => e > playhead_ms).DefaultIfEmpty(playhead_ms).Min();
			break;
		case action_type.zoom_in:
		case action_type.zoom_out:
			// Zooming in from 0.05 gives 0.075 px/ms, and zooming out divides by 1.5.
			px_per_ms *= type == action_type.zoom_in ? 1.5 : 1 / 1.5;
			break;
		case action_type.escape:
			select(null);
			mark_in_ = mark_out_ = null;
			break;
		}
	}

	// The cuts between items, where the playhead goes for prev/next_transition.
	IEnumerable<double> edges() => project_.items_no_transitions().SelectMany(i => new[] { i.start_ms, i.end_ms() });

	/// <summary>
	/// Passing null deselects every item.
	/// </summary>
	public void select(media_timeline_item item) {
		foreach (var i in project_.items_no_transitions())
			i.is_selected = i == item;
	}

	public void start_sub_segment() => mark_in_ = playhead_ms;

	public void end_sub_segment() => mark_out_ = playhead_ms;

	public void blade_here() {
		// Splits every item, in any layer and selected or not, that mouse_ms falls strictly
		// inside. mouse_ms comes from the last pointer event on the canvas.
		var under = project_.layers.SelectMany(l => l.items).Where(i => i.start_ms < mouse_ms && mouse_ms < i.end_ms()).ToList();
		if (under.Count > 0) edit(() => under.ForEach(i => split(i, mouse_ms)));
	}

	public bool undo() => undo_project.inst.undo(project_);

	public bool redo() => undo_project.inst.redo(project_);

	// A media file (its path) or an effect preset: at the playhead on the first layer free there,
	// or into the selected mask when a media file meets one.
	public void double_click(object x) => add(x, playhead_ms);

	public void add_media_at_end(object x) => add(x, project_.total_ms());

	void add(object x, double at_ms) {
		// A string is taken as a media file path, a mask preset becomes a mask and any other
		// effect_preset an effect. The mask case must come before the general preset case.
		// Anything else adds nothing.
		var item = x switch {
			string file => new ui_media_part {
				file = file, name = Path.GetFileName(file),
				length_ms = media_cache.inst.length_ms.TryGetValue(file, out var ms) ? ms : default_length_ms
			},
			effect_preset { type: browse_effects2_view_model.view_type.mask_preset } p => new ui_mask { effect_id = p.id, name = p.name },
			effect_preset p => new ui_effect { effect_id = p.id, name = p.name },
			_ => (media_timeline_item)null
		};
		if (item == null) return;
		// Any zero length, such as a cached length of 0, becomes default_length_ms.
		if (item.length_ms == 0) item.length_ms = default_length_ms;
		// Only a selected top-level mask can take media in.
		var mask = selected().OfType<ui_mask>().FirstOrDefault(m => !m.is_sub_item);
		edit(() => {
			// Media put into a mask takes the mask's span exactly and is marked as a sub item.
			if (item is ui_media_part && mask != null) {
				(item.start_ms, item.length_ms, item.is_sub_item) = (mask.start_ms, mask.length_ms, true);
				mask.sub_items.Add(item);
			}
			else {
				item.start_ms = at_ms;
				// Picks the first layer where the new span overlaps no item; touching ends do not
				// count as overlap. A 5000 ms item at 2000 overlaps an item from 0 to 3000 on
				// layer 0, so it goes to layer 1 if that layer is free there. When no layer is
				// free, the index one past the last is used and layer_at creates that layer.
				var layer = project_.layers.FirstOrDefault(l => !l.items.Any(i => i.start_ms < item.end_ms() && at_ms < i.end_ms()));
				item.video_layer_index = layer == null ? project_.layers.Count : project_.layers.IndexOf(layer);
				layer_at(item.video_layer_index).items.Add(item);
			}
			select(item);
		});
		// wants_save is requested after the edit has completed, outside it.
		wants_save = true;
	}

	void keyframe(bool add) {
		// Uses the first selected item whose span includes the playhead, ends included.
		var item = selected().FirstOrDefault(i => i.start_ms <= playhead_ms && playhead_ms <= i.end_ms());
		if (item == null) return;
		// Keyframes are stored relative to the item's start: a playhead at 7000 on an item
		// starting at 5000 stores 2000.
		var at = playhead_ms - item.start_ms;
		// Adding a keyframe that already exists, or removing one that does not, does nothing and
		// takes no snapshot.
		if (add == item.keyframes.Contains(at)) return;
		edit(() => {
			if (add) item.keyframes.Add(at);
			else item.keyframes.Remove(at);
		});
	}

	void paste(bool overwrite) {
		// The earliest clipboard item lands on the playhead and the rest keep their offsets from
		// it. Items copied at 1000 and 3000 and pasted with the playhead at 10000 land at 10000
		// and 12000. act checks that the clipboard is not empty, so Min has values.
		var first = clipboard_.Min(i => i.start_ms);
		select(null);
		foreach (var c in clipboard_) {
			var item = c.clone();
			move(item, playhead_ms - first);
			// Pasted items always go into layers, even ones that were mask sub items, each at its
			// recorded video_layer_index, and layers are added as needed.
			item.is_sub_item = false;
			item.is_selected = true;
			var layer = layer_at(item.video_layer_index);
			// Overwrite paste first clears the target span in that layer, splitting any items that
			// stick out of it.
			if (overwrite) clear_span(layer, item.start_ms, item.end_ms());
			layer.items.Add(item);
		}
	}

	// Takes out [from_ms, to_ms] of each layer and moves what follows back into the gap.
	void extract(double from_ms, double to_ms, IEnumerable<video_layer> layers) {
		foreach (var layer in layers) {
			// Extracting 2000 to 5000 clears that span, then an item at 6000 moves to 3000.
			clear_span(layer, from_ms, to_ms);
			foreach (var i in layer.items.Where(i => i.start_ms >= to_ms))
				move(i, from_ms - to_ms);
		}
	}

	void clear_span(video_layer layer, double from_ms, double to_ms) {
		// ToList takes a copy first because the loop splits and removes items in the same list.
		foreach (var item in layer.items.Where(i => i.start_ms < to_ms && i.end_ms() > from_ms).ToList()) {
			// An item that starts before from_ms is split there, and only its right part is
			// handled; a part ending after to_ms is split again. Only the middle is removed, so an
			// item from 0 to 10000 with the span 2000 to 5000 leaves 0 to 2000 and 5000 to 10000.
			var middle = item.start_ms < from_ms ? split(item, from_ms) : item;
			if (middle.end_ms() > to_ms) split(middle, to_ms);
			layer.items.Remove(middle);
		}
	}

	// Cuts the item at at_ms: it keeps the left part, and the right part is added beside it.
	media_timeline_item split(media_timeline_item item, double at_ms) {
		// cut becomes the left part's new length. An item at 1000 that is 4000 long, split at
		// 3000, gets cut 2000, and the right part starts at 3000 and is 2000 long.
		var cut   = at_ms - item.start_ms;
		var right = item.clone();
		right.start_ms    = at_ms;
		right.length_ms   = item.length_ms - cut;
		right.is_selected = false;
		// Keyframes past the cut move to the right part, shifted to its start; a keyframe exactly
		// on the cut stays on the left.
		right.keyframes   = item.keyframes.Where(k => k > cut).Select(k => k - cut).ToList();
		// For media parts, offset_ms advances by the length cut off the left.
		if (right is ui_media_part part) part.offset_ms += cut;
		// The right mask starts with no sub items; they all stay with the left part.
		if (right is ui_mask mask) mask.sub_items.Clear();
		item.length_ms = cut;
		item.keyframes.RemoveAll(k => k > cut);
		// The right part goes into the same list as the item, whether that is a layer or a mask.
		list_of(item).Add(right);
		return right;
	}

	// Moves an item, with a mask's sub items.
	static void move(media_timeline_item item, double by_ms) {
		item.start_ms += by_ms;
		// Sub items move with their mask, so they stay aligned with it.
		if (item is ui_mask mask)
			foreach (var sub in mask.sub_items) sub.start_ms += by_ms;
	}

	/// <summary>
	/// list_of finds the owning list first, so this works for layer items and mask sub items alike.
	/// </summary>
	void remove(media_timeline_item item) => list_of(item).Remove(item);

	// The layer's or the mask's list that holds the item.
	List<media_timeline_item> list_of(media_timeline_item item) =>
		project_.layers.FirstOrDefault(l => l.items.Contains(item))?.items ?? project_.items_of_type<ui_mask>().First(m => m.sub_items.Contains(item)).sub_items;

	/// <summary>
	/// Adds empty layers until the index exists: with 2 layers, index 3 adds two more.
	/// </summary>
	video_layer layer_at(int index) {
		while (project_.layers.Count <= index) project_.layers.Add(new video_layer());
		return project_.layers[index];
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
