/*
 * Carries a preview's name, length and position as bindable values. Listeners are notified only
 * when a value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace select_media.compact {
// The media file selected in the media pane, which the video pane previews.
public class media_preview : INotifyPropertyChanged {
	string video_name_ = "";
	double total_ms_, position_ms_;

	public event PropertyChangedEventHandler PropertyChanged;

	public string video_name  { get => video_name_;  set => set(ref video_name_, value); }
	public double total_ms    { get => total_ms_;    set => set(ref total_ms_, value); }
	public double position_ms { get => position_ms_; set => set(ref position_ms_, value); }

	/// <summary>
	/// Equals covers the string and both doubles, so setting position_ms to its current value
	/// raises nothing.
	/// </summary>
	void set<T>(ref T field, T value, [CallerMemberName] string name = null) {
		if (Equals(field, value)) return;
		field = value;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	}
}
}
