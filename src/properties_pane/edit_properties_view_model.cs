/*
 * Holds the properties pane's state as bindable properties. Value properties notify only on a real
 * change; the request flags are raised so that a listener reacts and can reset them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using rel_controls_ui2.ui_project.media;

namespace properties_pane {
// The items the properties pane shows, at the playhead's ms.
public class edit_properties_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	IReadOnlyList<media_timeline_item> items_ = new List<media_timeline_item>();
	public IReadOnlyList<media_timeline_item> items {
		get => items_;
		set {
			// Compares references, so a new list with the same items still notifies, but changing
			// the current list in place does not.
			if (value == items_) return;
			items_ = value;
			on_property_changed();
		}
	}

	bool has_name_;
	public bool has_name {
		get => has_name_;
		set {
			if (value == has_name_) return;
			has_name_ = value;
			on_property_changed();
		}
	}

	double ms_;
	public double ms {
		get => ms_;
		set {
			// Uses an exact double comparison, so any different ms notifies, however small the
			// difference.
			if (value == ms_) return;
			ms_ = value;
			on_property_changed();
		}
	}

	/// <summary>
	/// Starts true, so the pane is usable before any owner sets it.
	/// </summary>
	bool enabled_ = true;
	public bool enabled {
		get => enabled_;
		set {
			if (value == enabled_) return;
			enabled_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set.
	bool wants_add_keyframe_;
	public bool wants_add_keyframe {
		get => wants_add_keyframe_;
		set {
			wants_add_keyframe_ = value;
			on_property_changed();
		}
	}

	bool wants_del_keyframe_;
	public bool wants_del_keyframe {
		get => wants_del_keyframe_;
		set {
			wants_del_keyframe_ = value;
			on_property_changed();
		}
	}

	bool needs_save_;
	public bool needs_save {
		get => needs_save_;
		set {
			// The control's name boxes set this to true when a name changes; nothing in this class
			// resets it.
			needs_save_ = value;
			on_property_changed();
		}
	}

	/// <summary>
	/// CallerMemberName fills in the name of the calling property, so the setters pass nothing.
	/// </summary>
	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
