using System.ComponentModel;
using System.Runtime.CompilerServices;
using common2.util.enums;

namespace media_list_pane.timeline {
// A timeline tool's toggle button.
public class timeline_tool : INotifyPropertyChanged {
	bool is_checked_;

	public event PropertyChangedEventHandler PropertyChanged;

	public timeline_tool_action_type type { get; set; }

	/// <summary>
	/// Notifies only on change. timeline_view_model unchecks the others when one becomes checked.
	/// </summary>
	public bool is_checked {
		get => is_checked_;
		set {
			if (value == is_checked_) return;
			is_checked_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
