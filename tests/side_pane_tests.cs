/*
 * Tests of the side panes: the effect browser listing presets for a type, the interactive tutorial
 * stepping through controls and recording its completion, and the compact media browser listing a
 * file once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using basic_ui.interactive_tutorial;
using browse_effects;
using common2.settings;
using rel_controls_ui2.interactive_tutorial;
using select_media.compact;
using Xunit;

public class side_pane_tests {
	[Fact]
	public void an_effect_pane_lists_the_presets_of_its_type() {
		var pane = new browse_effects2_view_model { type = browse_effects2_view_model.view_type.mask_preset };
		// A mask_preset pane is expected to list exactly these two ids, in this order.
		Assert.Equal(new[] { "mask.blur", "mask.pixelate" }, pane.presets.Select(p => p.id));
	}

	[Fact]
	public void a_tutorial_step_ends_only_when_its_control_is_used_and_the_last_records_the_tutorial() {
		var used = new HashSet<object>();
		// tutorial_ctrl_holder.inst is shared, so it is cleared first. option_selected_func is
		// used.Contains, so a step only counts as used once its registered control is added to the
		// set.
		tutorial_ctrl_holder.inst.clear();
		tutorial_ctrl_holder.inst.register_ctrl_by_name("first button", "a");
		tutorial_ctrl_holder.inst.register_ctrl_by_name("second button", "b");
		tutorial_ctrl_holder.inst.option_selected_func += used.Contains;
		var model    = new interactive_tutorial_view_model();
		var complete = 0;
		model.PropertyChanged += (s, e) => complete += e.PropertyName == nameof(model.tutorial_complete) ? 1 : 0;
		model.tutorial = new tutorial_info { name = "cutting", steps = { new() { ctrl = "a" }, new() { ctrl = "b" } } };

		// No control has been used yet, so the check stays on step 0.
		model.check();
		Assert.Equal(0, model.step_index);
		used.Add("first button");
		model.check();
		Assert.Equal("b", model.step.ctrl);
		// The tutorial is not recorded as done until its last step.
		Assert.DoesNotContain("cutting", sett.inst.completed_tutorials);
		used.Add("second button");
		model.check();

		// After the last step there is no current step. tutorial_complete is raised exactly once,
		// and a new sett.load() sees the tutorial's name, so it was stored.
		Assert.Null(model.step);
		Assert.Equal(1, complete);
		Assert.Contains("cutting", sett.load().completed_tutorials);
	}

	[Fact]
	public void a_media_file_added_is_listed_once() {
		var folder = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(Path.Combine(folder, "clip.mp4"), "1");
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not media");
		// Both folders are the same folder, so the clip could be found twice. It is rewritten
		// before refresh and must still appear once, and the text file is not listed.
		var pane = new compact_browse_media_view_model { project_folder = folder, shared_folder = folder };
		File.WriteAllText(Path.Combine(folder, "clip.mp4"), "added again");
		pane.refresh();
		Assert.Equal(new[] { Path.Combine(folder, "clip.mp4") }, pane.files);
	}
}
