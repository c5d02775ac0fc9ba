using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using common2;
using common2.util.enums;
using Newtonsoft.Json;
using rel_controls_ui2.ui_project.effect;
using rel_controls_ui2.ui_project.media;

namespace rel_controls_ui2.ui_project.project {
// A video project: layers of timeline items. Besides its properties, it raises needs_save on
// every change of content, change_operation_complete at the end of an edit and platform_change.
public class ui_video_project : INotifyPropertyChanged {
	// Item kinds are written as $type where they differ from media_timeline_item.
	public static readonly JsonSerializerSettings json = new() {
		TypeNameHandling = TypeNameHandling.Auto, ObjectCreationHandling = ObjectCreationHandling.Replace
	};

	public event PropertyChangedEventHandler PropertyChanged;

	project_meta_properties meta_properties_ = new();
	double video_ratio_ = 16.0 / 9, frame_rate_ = 30;

	public string guid { get; set; } = Guid.NewGuid().ToString("N");
	public string project_name { get; set; } = "";
	public string consolidated_project_folder { get; set; } = "";
	public bool is_archive { get; set; }
	public project_type_enum type { get; set; }
	public List<video_layer> layers { get; set; } = new();

	public project_meta_properties meta_properties { get => meta_properties_; set => set(ref meta_properties_, value); }
	public double video_ratio { get => video_ratio_; set => set(ref video_ratio_, value); }
	public double frame_rate  { get => frame_rate_;  set => set(ref frame_rate_, value); }

	[JsonIgnore]
	public bool has_items => items_with_transitions().Any();

	// Every item, the sub items of masks included, after their mask.
	public IEnumerable<media_timeline_item> items_with_transitions() =>
		layers.SelectMany(l => l.items).SelectMany(i => i is ui_mask m ? m.sub_items.Prepend(i) : new[] { i });

	public IEnumerable<media_timeline_item> items_no_transitions() => items_with_transitions().Where(i => !i.is_transition());

	public IEnumerable<T> items_of_type<T>() => items_with_transitions().OfType<T>();

	public IEnumerable<video_layer> visible_layers() => layers.Where(l => l.is_visible);

	public double total_ms() => items_with_transitions().Select(i => i.end_ms()).DefaultIfEmpty(0).Max();

	// The item and the masks that apply to it.
	public IReadOnlyList<media_timeline_item> get_item_and_media_effects(media_timeline_item item) =>
		items_of_type<ui_mask>().Where(m => m.sub_items.Contains(item)).Prepend(item).ToList();

	// Takes p's content into this instance, so that every subscriber stays.
	public void replace_project(ui_video_project p) {
		JsonConvert.PopulateObject(p.to_json(), this, json);
		platform_change();
		change_operation_complete();
	}

	public void update_guidelines_layers() {
		foreach (var layer in layers.Where(l => l.is_guide))
			layer.is_visible = !global_state.inst.is_saving;
	}

	public string save_file_name_no_ext() => string.Concat(project_name.Split(Path.GetInvalidFileNameChars()));

	public void needs_save() => invoke();

	public void change_operation_complete() {
		needs_save();
		invoke();
	}

	public void platform_change() => invoke();

	public string to_json() => JsonConvert.SerializeObject(this, json);

	public static ui_video_project from_json(string text) => JsonConvert.DeserializeObject<ui_video_project>(text, json);

	void set<T>(ref T field, T value, [CallerMemberName] string name = null) {
		if (Equals(field, value)) return;
		field = value;
		invoke(name);
		needs_save();
	}

	void invoke([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
}
