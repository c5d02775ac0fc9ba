/*
 * Tests of the project model and how it is stored: saving and loading back, zip archives, undo and
 * redo, replacing a project, timing queries over a mask with sub-items, preloading the last
 * project at startup, and settings that persist. Projects are compared through names(), so two
 * projects match when their items have the same types, names and starts in the same order. All
 * tests share one data folder, set once for the whole run by test_env, and singletons such as
 * undo_project.inst and sett.inst. They run one at a time, so files one test saves can still be
 * there in a later test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using common2.settings;
using common2.util;
using media_list_pane.undo;
using rel_controls_ui2.load_ui_project;
using rel_controls_ui2.ui_project.effect;
using rel_controls_ui2.ui_project.media;
using rel_controls_ui2.ui_project.project;
using startup;
using Xunit;

public class project_tests {
	/// <summary>
	/// Layer 0 holds "a" over [0, 4000). Layer 1 holds a mask over [1000, 6000) with sub-item "b"
	/// over [1000, 3000). The mask's end of 1000 + 5000 = 6000 is the total_ms the timing test
	/// expects.
	/// </summary>
	static ui_video_project project_with_mask(string name = "p") => new() {
		project_name = name,
		layers = {
			new video_layer { items = { new ui_media_part { name = "a", length_ms = 4000 } } },
			new video_layer { items = { new ui_mask { start_ms = 1000, length_ms = 5000,
				sub_items = { new ui_media_part { name = "b", start_ms = 1000, length_ms = 2000, is_sub_item = true } } } } },
		}
	};

	/// <summary>
	/// Gives each item as type name, item name and start, e.g. "ui_media_parta0" for the first
	/// item. A loaded project holds new objects, so the tests compare these strings and not the
	/// items themselves.
	/// </summary>
	static string names(ui_video_project p) => string.Join(",", p.items_with_transitions().Select(i => i.GetType().Name + i.name + i.start_ms));

	[Fact]
	public void saved_project_loads_back_with_the_same_items() {
		var p = project_with_mask("saved");
		new ui_project_save_to_disk().save(p);
		// The loaded copy is read from dirs.projects_dir with the .cinematic extension, which is
		// where the save above is expected to have written it.
		var loaded = ui_video_project.from_json(File.ReadAllText(dirs.projects_dir + "saved.cinematic"));
		Assert.Equal(names(p), names(loaded));
	}

	[Fact]
	public async Task archive_opens_elsewhere_with_its_media_found() {
		// The media and the archive are in separate temporary folders. Deleting the media after
		// archiving means the opened project can only find it through the copy inside the archive,
		// which the test expects under the projects folder with the same contents.
		var media = Path.Combine(Directory.CreateTempSubdirectory().FullName, "clip.mp4");
		File.WriteAllText(media, "frames");
		var p = new ui_video_project { project_name = "arch", layers = { new video_layer { items = { new ui_media_part { file = media, length_ms = 10 } } } } };
		var archive = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.zip");
		await new load_from_json2().to_archive(p, archive);
		File.Delete(media);

		var opened = await new load_from_json2().from_archive(archive);

		var file = opened.items_of_type<ui_media_part>().Single().file;
		Assert.StartsWith(dirs.projects_dir, file);
		Assert.Equal("frames", File.ReadAllText(file));
	}

	[Fact]
	public async Task a_file_that_is_no_archive_gives_null() {
		var file = Path.GetTempFileName();
		// The file holds plain text and is not a zip, so from_archive is expected to return null
		// rather than throw.
		File.WriteAllText(file, "not a zip");
		Assert.Null(await new load_from_json2().from_archive(file));
	}

	[Fact]
	public void edit_undo_and_redo_give_back_each_state() {
		var p = project_with_mask();
		var before = names(p);
		// The state is saved before the edit, so undo can restore the two layers. After one undo
		// and one redo nothing is left to redo, which is why the last redo is expected to return
		// false.
		undo_project.inst.save_state(p);
		p.layers[0].items.Clear();
		var after = names(p);

		Assert.True(undo_project.inst.undo(p));
		Assert.Equal(before, names(p));
		Assert.True(undo_project.inst.redo(p));
		Assert.Equal(after, names(p));
		Assert.False(undo_project.inst.redo(p));
	}

	[Fact]
	public void replace_project_keeps_a_subscriber_and_raises_needs_save() {
		var p      = new ui_video_project();
		var raised = new List<string>();
		p.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
		// replace_project is called on the existing instance, so the handler attached above keeps
		// getting events. The count of 2 is "a" plus the mask's sub-item "b".
		p.replace_project(project_with_mask("other"));
		Assert.Equal("other", p.project_name);
		Assert.Equal(2, p.items_of_type<ui_media_part>().Count());
		Assert.Contains(nameof(p.needs_save), raised);
		Assert.Contains(nameof(p.change_operation_complete), raised);
	}

	[Fact]
	public void total_ms_and_item_queries_count_the_mask_and_its_sub_items() {
		var p    = project_with_mask();
		var mask = p.items_of_type<ui_mask>().Single();
		var sub  = mask.sub_items[0];
		Assert.Equal(6000, p.total_ms());
		Assert.Equal(3, p.items_no_transitions().Count());
		// For a sub-item, the item comes first and its mask after it.
		Assert.Equal(new media_timeline_item[] { sub, mask }, p.get_item_and_media_effects(sub));
		Assert.Equal(2, p.visible_layers().Count(l => l.item_count() > 0));
	}

	[Fact]
	public async Task try_preload_opens_the_last_project_only_when_its_file_is_there() {
		// No file with this name was saved, so try_preload is expected to return false. It returns
		// true once "kept" has been saved.
		sett.inst.last_edited_project_name = "gone.cinematic";
		Assert.False(await new startup_info().try_preload());

		new ui_project_save_to_disk().save(project_with_mask("kept"));
		sett.inst.last_edited_project_name = "kept.cinematic";
		var info = new startup_info();
		Assert.True(await info.try_preload());
		Assert.Equal("kept", info.project.project_name);
	}

	[Fact]
	public void a_setting_written_is_read_back_by_a_new_instance() {
		// A new instance from sett.load() must see the e-mail, which shows the value was stored
		// and is not only held in memory.
		sett.inst.user_email = "someone@example.com";
		Assert.Equal("someone@example.com", sett.load().user_email);
	}
}
