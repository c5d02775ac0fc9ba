/*
 * Lists the bundled presets of one type and exposes which one to preview and how far into it, for
 * the video pane's bindings; double_click passes a chosen preset on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using common2.util;
using rel_controls_ui2.ui_project.project;

namespace browse_effects {
// A pane of presets of one type; the preset under the pointer is previewed in the video pane.
public class browse_effects2_view_model : INotifyPropertyChanged {
	public enum view_type { text_preset, shape_preset, mask_preset }

	public event PropertyChangedEventHandler PropertyChanged;

	public ui_video_project project { get; set; }

	/// <summary>
	/// Builds a new list on each call, so the presets setter's reference check always lets it
	/// notify.
	/// </summary>
	public void refresh_presets() => presets = app_data.section<effect_preset>("presets").Where(p => p.type == type).ToList();

	// percent: how far across the preset the pointer is. A null preset ends the preview.
	public void preview(effect_preset p, double percent) {
		// Set before the null check, so a null preset hides the preview but keeps the last id and
		// percent.
		show_preview = p != null;
		if (p == null) return;
		effect_id       = p.id;
		preview_percent = percent;
	}

	view_type type_;
	public view_type type {
		get => type_;
		set {
			// Refreshes even when the type is unchanged.
			type_ = value;
			refresh_presets();
		}
	}

	IReadOnlyList<effect_preset> presets_ = new List<effect_preset>();
	public IReadOnlyList<effect_preset> presets {
		get => presets_;
		set {
			// Compares references, not contents.
			if (value == presets_) return;
			presets_ = value;
			on_property_changed();
		}
	}

	bool is_visible_;
	public bool is_visible {
		get => is_visible_;
		set {
			if (value == is_visible_) return;
			is_visible_ = value;
			on_property_changed();
			// Hiding the pane also ends any running preview, after is_visible has been announced.
			if (!value) preview(null, 0);
		}
	}

	bool show_preview_;
	public bool show_preview {
		get => show_preview_;
		set {
			if (value == show_preview_) return;
			show_preview_ = value;
			on_property_changed();
		}
	}

	string effect_id_ = "";
	public string effect_id {
		get => effect_id_;
		set {
			if (value == effect_id_) return;
			effect_id_ = value;
			on_property_changed();
		}
	}

	double preview_percent_;
	public double preview_percent {
		get => preview_percent_;
		set {
			if (value == preview_percent_) return;
			preview_percent_ = value;
			on_property_changed();
		}
	}

	// Notifies on every set.
	effect_preset double_click_;
	/// <summary>
	/// Notifies on every set, so choosing the same preset twice still signals twice.
	/// </summary>
	public effect_preset double_click {
		get => double_click_;
		set {
			double_click_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
