using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using rel_controls_ui2.ui_project.project;
using Newtonsoft.Json;

namespace rel_controls_ui2.ui_project.media {
// One item on the timeline. Times are in ms from the start of the project; keyframes are in ms
// from the start of the item.
public abstract class media_timeline_item : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	bool is_selected_;
	double start_ms_, length_ms_;

	public string name { get; set; } = "";
	public int video_layer_index { get; set; }
	public bool is_sub_item { get; set; }
	public List<double> keyframes { get; set; } = new();

	public bool is_selected { get => is_selected_; set => set(ref is_selected_, value); }
	public double start_ms  { get => start_ms_;    set => set(ref start_ms_, value); }
	public double length_ms { get => length_ms_;   set => set(ref length_ms_, value); }
	public double end_ms() => start_ms + length_ms;

	public virtual bool is_transition() => false;

	// Sub items live inside their mask and have no row of their own on the timeline.
	public bool layer_is_visible_in_ui() => !is_sub_item;

	public media_timeline_item clone() => JsonConvert.DeserializeObject<media_timeline_item>(
		JsonConvert.SerializeObject(this, typeof(media_timeline_item), ui_video_project.json), ui_video_project.json);

	void set<T>(ref T field, T value, [CallerMemberName] string name = null) {
		if (Equals(field, value)) return;
		field = value;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	}
}
}
