/*
 * Keeps the video pane's state as bindable properties and drives playback. Starting positions
 * sound_track_player, plays it and enables a timer. Each tick copies the player's position back,
 * and stopping halts both. display_text picks what the frame shows from the preview and hover
 * state.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using audio;
using common2.util.enums;
using common2.util.timer_util;
using rel_controls_ui2.ui_project.project;
using video.renderer;

namespace video_pane.video_pane {
// The video pane's state. Playing runs sound_track_player's clock and follows it in position_ms
// up to total_ms.
public class video_pane_view_model : INotifyPropertyChanged {
	readonly timer play_timer_;

	public event PropertyChangedEventHandler PropertyChanged;

	public video_pane_view_model() {
		// play_tick is this timer's callback; try_start_play and stop_play turn it on and off
		// through is_enabled.
		play_timer_ = new timer(play_tick, "play") { interval_ms = 40 };
	}

	public void try_start_play() {
		// Starting again while already playing does nothing.
		if (is_playing) return;
		// At or past the end, playback restarts from 0: position 60000 with total 60000 starts at
		// 0.
		if (position_ms >= total_ms) position_ms = 0;
		// An empty project, with total 0, does not play, though the position was already reset.
		if (total_ms <= 0) return;
		// The player is positioned before play, so sound starts at the playhead.
		sound_track_player.inst.position_ms = position_ms;
		sound_track_player.inst.play();
		play_timer_.is_enabled = true;
		// is_playing is set last; its setter also notifies can_export_now.
		is_playing             = true;
	}

	public void stop_play() {
		// This also works when not playing; is_playing's setter then raises nothing because the
		// value is unchanged.
		sound_track_player.inst.stop();
		play_timer_.is_enabled = false;
		is_playing             = false;
	}

	public void toggle_play() {
		if (is_playing) stop_play();
		else try_start_play();
	}

	// The player is at ms already: it is not moved.
	void play_tick() {
		// Clamps to total_ms: with total 60000 and the player at 60040, ms is 60000 and playback
		// stops.
		var ms = Math.Min(sound_track_player.inst.position_ms, total_ms);
		if (ms >= total_ms) stop_play();
		// Writes the field and raises the notification by hand, which notifies even when ms is
		// unchanged.
		position_ms_ = ms;
		on_property_changed(nameof(position_ms));
	}

	// What the frame shows: an effect preview, the media pane's video, or the project at the
	// mouse (while it is over the timeline) or at the position.
	public string display_text() =>
		show_preview ? $"{effect_id} at {preview_percent:P0}"
		: preview_video_name != "" ? $"{preview_video_name} {preview_video_position_ms / 1000:0.0} / {preview_video_total_ms / 1000:0.0} s"
		: video_renderer.inst.frame_text(project, hovering ? mouse_position_ms : position_ms);

	/// <summary>
	/// False while playing; is_playing's setter raises this change.
	/// </summary>
	public bool can_export_now => !is_playing;

	ui_video_project project_;
	public ui_video_project project {
		get => project_;
		set {
			// Compares references, so assigning the same project again raises nothing.
			if (value == project_) return;
			project_ = value;
			on_property_changed();
		}
	}

	bool is_playing_;
	public bool is_playing {
		get => is_playing_;
		set {
			if (value == is_playing_) return;
			is_playing_ = value;
			on_property_changed();
			on_property_changed(nameof(can_export_now));
		}
	}

	double position_ms_;
	// A move while playing moves the player too.
	public double position_ms {
		get => position_ms_;
		set {
			if (value == position_ms_) return;
			position_ms_ = value;
			// The player moves only while playing. A seek while paused only moves the playhead,
			// and try_start_play copies it to the player later.
			if (is_playing) sound_track_player.inst.position_ms = value;
			on_property_changed();
		}
	}

	double total_ms_;
	public double total_ms {
		get => total_ms_;
		set {
			// A new total does not clamp position_ms; try_start_play and play_tick compare against
			// it themselves.
			if (value == total_ms_) return;
			total_ms_ = value;
			on_property_changed();
		}
	}

	double mouse_position_ms_;
	/// <summary>
	/// display_text uses this in place of position_ms while hovering is true.
	/// </summary>
	public double mouse_position_ms {
		get => mouse_position_ms_;
		set {
			if (value == mouse_position_ms_) return;
			mouse_position_ms_ = value;
			on_property_changed();
		}
	}

	bool hovering_;
	// The mouse is over the timeline.
	public bool hovering {
		get => hovering_;
		set {
			if (value == hovering_) return;
			hovering_ = value;
			on_property_changed();
		}
	}

	bool is_hovered_;
	// The mouse is over this pane.
	public bool is_hovered {
		get => is_hovered_;
		set {
			if (value == is_hovered_) return;
			is_hovered_ = value;
			on_property_changed();
		}
	}

	double video_ratio_ = 16.0 / 9;
	/// <summary>
	/// The control multiplies the frame height by this value to get the frame width.
	/// </summary>
	public double video_ratio {
		get => video_ratio_;
		set {
			if (value == video_ratio_) return;
			video_ratio_ = value;
			on_property_changed();
		}
	}

	play_quality_type play_quality_;
	public play_quality_type play_quality {
		get => play_quality_;
		set {
			if (value == play_quality_) return;
			play_quality_ = value;
			on_property_changed();
		}
	}

	bool show_preview_;
	/// <summary>
	/// In display_text this takes priority over the media preview and the project frame.
	/// </summary>
	public bool show_preview {
		get => show_preview_;
		set {
			if (value == show_preview_) return;
			show_preview_ = value;
			on_property_changed();
		}
	}

	double preview_percent_;
	/// <summary>
	/// Formatted with P0, so 0.25 shows as 25 percent.
	/// </summary>
	public double preview_percent {
		get => preview_percent_;
		set {
			if (value == preview_percent_) return;
			preview_percent_ = value;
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

	string preview_video_name_ = "";
	/// <summary>
	/// An empty name means no media preview, and display_text falls through to the project frame.
	/// </summary>
	public string preview_video_name {
		get => preview_video_name_;
		set {
			if (value == preview_video_name_) return;
			preview_video_name_ = value;
			on_property_changed();
		}
	}

	double preview_video_total_ms_;
	public double preview_video_total_ms {
		get => preview_video_total_ms_;
		set {
			if (value == preview_video_total_ms_) return;
			preview_video_total_ms_ = value;
			on_property_changed();
		}
	}

	double preview_video_position_ms_;
	public double preview_video_position_ms {
		get => preview_video_position_ms_;
		set {
			if (value == preview_video_position_ms_) return;
			preview_video_position_ms_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set.
	bool create_video_click_;
	/// <summary>
	/// Set by the control's export_video.
	/// </summary>
	public bool create_video_click {
		get => create_video_click_;
		set {
			create_video_click_ = value;
			on_property_changed();
		}
	}

	// Items are not edited in this pane, so it never asks for this.
	public bool wants_refresh_properties => false;

	/// <summary>
	/// CallerMemberName fills in the setter's property name; play_tick and is_playing pass names
	/// explicitly.
	/// </summary>
	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
