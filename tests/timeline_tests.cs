/*
 * Tests of the timeline, driven the way the app drives it: actions are set on wants_action, and
 * the result is read as text from layer 0. xUnit makes a new instance for each test, so each test
 * starts from a fresh model. The last test checks that the video pane's play clock stops at the
 * end.
 */
using System.Linq;
using System.Threading.Tasks;
using common2;
using media_list_pane.timeline;
using rel_controls_ui2.ui_project.media;
using rel_controls_ui2.ui_project.project;
using video_pane.video_pane;
using Xunit;
using action_type = common2.global_action.action_type;

public class timeline_tests {
	// One layer: a [0, 4000) and b [4000, 6000).
	readonly timeline_view_model model = new() {
		project = new ui_video_project {
			layers = { new video_layer { items = {
				new ui_media_part { name = "a", length_ms = 4000 },
				new ui_media_part { name = "b", start_ms = 4000, length_ms = 2000 } } } }
		}
	};

	/// <summary>
	/// Returns the first item with that name in item order. After a blade or a duplicate there are
	/// two items named "a", and this gives the first one.
	/// </summary>
	media_timeline_item item(string name) => model.project.items_no_transitions().First(i => i.name == name);

	/// <summary>
	/// Items are sorted by start, e.g. "a0+4000 b4000+2000".
	/// </summary>
	string layout() => string.Join(" ", model.project.layers[0].items.OrderBy(i => i.start_ms).Select(i => $"{i.name}{i.start_ms}+{i.length_ms}"));

	/// <summary>
	/// Setting wants_action is how an action is run, so each test step is one assignment.
	/// </summary>
	void act(action_type type) => model.wants_action = new global_action { type = type };

	[Fact]
	public void cut_then_paste_puts_the_item_at_the_new_playhead() {
		model.select(item("b"));
		act(action_type.cut);
		Assert.Equal("a0+4000", layout());
		// After the cut only "a" is left. Paste places "b" at the playhead, at 10000, and leaves
		// the gap from 4000 empty.
		model.playhead_ms = 10000;
		act(action_type.paste);
		Assert.Equal("a0+4000 b10000+2000", layout());
	}

	[Fact]
	public void blade_splits_into_two_items_that_keep_the_length() {
		model.select(item("a"));
		model.playhead_ms = 1000;
		// Blading "a" at 1000 gives 0+1000 and 1000+3000. The second part's offset_ms of 1000
		// means its media picks up where the first part stops.
		act(action_type.blade);
		Assert.Equal("a0+1000 a1000+3000 b4000+2000", layout());
		Assert.Equal(1000, model.project.items_of_type<ui_media_part>().Single(i => i.start_ms == 1000).offset_ms);
	}

	[Fact]
	public void extract_takes_out_the_marked_span_and_closes_the_gap() {
		model.playhead_ms = 1000;
		// The marked span is [1000, 2000). Extract removes those 1000 ms from "a", which leaves
		// 0+1000 and 1000+2000. It also moves "b" from 4000 back to 3000, so the total drops from
		// 6000 to 5000.
		model.start_sub_segment();
		model.playhead_ms = 2000;
		model.end_sub_segment();
		act(action_type.extract);
		Assert.Equal("a0+1000 a1000+2000 b3000+2000", layout());
		Assert.Equal(5000, model.total_ms);
	}

	[Fact]
	public void ripple_delete_left_cuts_from_the_item_start_to_the_playhead_and_closes_the_gap() {
		model.select(item("a"));
		model.playhead_ms = 1000;
		// The 1000 ms before the playhead come off the start of "a", which leaves 3000 ms from 0.
		// "b" moves up to 3000.
		act(action_type.ripple_delete_L);
		Assert.Equal("a0+3000 b3000+2000", layout());
	}

	[Fact]
	public void overwrite_paste_replaces_what_it_covers() {
		model.select(item("b"));
		act(action_type.copy);
		model.playhead_ms = 1000;
		// The copy of "b" is 2000 ms, so pasting it at 1000 covers [1000, 3000) of "a". That
		// leaves "a" as 0+1000 and 3000+1000, and the original "b" does not move.
		act(action_type.overwrite_paste);
		Assert.Equal("a0+1000 b1000+2000 a3000+1000 b4000+2000", layout());
	}

	[Fact]
	public void duplicate_then_undo_and_redo() {
		model.select(item("a"));
		// The copy is placed at 4000, where "a" ends, even though "b" already starts there. Undo
		// removes the copy and redo puts it back.
		act(action_type.duplicate);
		var duplicated = layout();
		Assert.Equal("a0+4000 b4000+2000 a4000+4000", duplicated);
		Assert.True(model.undo());
		Assert.Equal("a0+4000 b4000+2000", layout());
		Assert.True(model.redo());
		Assert.Equal(duplicated, layout());
	}

	[Fact]
	public void a_keyframe_is_added_and_deleted_on_the_selected_item_at_the_playhead() {
		model.select(item("a"));
		model.playhead_ms = 1500;
		// The keyframe is added at the playhead, 1500, and del_keyframe removes it again.
		model.add_keyframe = true;
		Assert.Equal(new[] { 1500.0 }, item("a").keyframes);
		model.del_keyframe = true;
		Assert.Empty(item("a").keyframes);
	}

	[Fact]
	public void the_monitor_reports_the_item_selected_by_duplicate_and_by_undo() {
		media_timeline_item shown = null;
		// shown only changes when is_selected turns true. Duplicate selects the copy at 4000, and
		// undo selects the original "a" again.
		new monitor_video_project(model.project) { on_item_change = (i, n) => shown = n == "is_selected" && i.is_selected ? i : shown };
		model.select(item("a"));
		act(action_type.duplicate);
		Assert.Equal(4000, shown.start_ms);
		model.undo();
		Assert.Same(item("a"), shown);
	}

	[Fact]
	public async Task the_play_clock_stops_at_total_ms() {
		// With total_ms of 100, waiting 500 ms is more than enough to reach the end. Play must
		// then stop with the position at exactly 100 and not past it.
		var video = new video_pane_view_model { total_ms = 100 };
		video.try_start_play();
		Assert.True(video.is_playing);
		await Task.Delay(500);
		Assert.False(video.is_playing);
		Assert.Equal(100, video.position_ms);
	}
}
