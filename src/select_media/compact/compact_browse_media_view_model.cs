/*
 * Lists the media files of the project and shared folders, filtered by extension and sorted by
 * file name, and raises PropertyChanged for everything a view binds to. refresh rebuilds the list
 * whenever either folder changes or the pointer comes in. Setting platform_type installs
 * add_to_timeline as a callback that only stores the chosen file in wants_add_media, so the host
 * acts on that property's change rather than on a direct call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using common2.util.enums;
using select_media.cache;

namespace select_media.compact {
// The media files of the project's folder and of the shared folder, each listed once.
public class compact_browse_media_view_model : INotifyPropertyChanged {
	public static readonly string[] media_types = { ".mp4", ".mov", ".wmv", ".avi", ".mkv", ".mp3", ".wav", ".m4a", ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

	public event PropertyChangedEventHandler PropertyChanged;

	public media_preview previewing_video { get; } = new();
	public string project_guid { get; set; }

	/// <summary>
	/// A folder that does not exist is skipped, so two missing folders give an empty list. The
	/// extension test ignores case, so "clip.MP4" matches ".mp4". Distinct compares full paths,
	/// which drops the repeats when both folders are the same.
	/// </summary>
	public void refresh() => files = new[] { project_folder, shared_folder }.Where(Directory.Exists).SelectMany(Directory.GetFiles)
		.Where(f => media_types.Contains(Path.GetExtension(f).ToLowerInvariant())).Distinct().OrderBy(Path.GetFileName).ToList();

	// A null file ends the preview.
	public void preview(string file) {
		previewing_video.video_name  = file == null ? "" : Path.GetFileName(file);
		// The length is looked up by full path in media_cache; a file not yet measured shows 0.
		previewing_video.total_ms    = file != null && media_cache.inst.length_ms.TryGetValue(file, out var ms) ? ms : 0;
		previewing_video.position_ms = 0;
	}

	IReadOnlyList<string> files_ = new List<string>();
	public IReadOnlyList<string> files {
		get => files_;
		set {
			// There is no equality check, so each refresh notifies even when the list is
			// unchanged.
			files_ = value;
			on_property_changed();
		}
	}

	string project_folder_ = "";
	public string project_folder {
		get => project_folder_;
		set {
			if (value == project_folder_) return;
			project_folder_ = value;
			on_property_changed();
			refresh();
		}
	}

	string shared_folder_ = "";
	public string shared_folder {
		get => shared_folder_;
		set {
			if (value == shared_folder_) return;
			shared_folder_ = value;
			on_property_changed();
			refresh();
		}
	}

	bool is_hovered_;
	// The list is read again when the pointer comes in; the preview ends when it leaves.
	public bool is_hovered {
		get => is_hovered_;
		set {
			if (value == is_hovered_) return;
			is_hovered_ = value;
			on_property_changed();
			if (value) refresh();
			else preview(null);
		}
	}

	platform_type? platform_type_;
	// The project's platform: with one, add_to_timeline puts a music file at the timeline's end.
	public platform_type? platform_type {
		get => platform_type_;
		set {
			if (value == platform_type_) return;
			platform_type_  = value;
			// Clearing the platform removes the callback, so the view has no add action to offer.
			add_to_timeline = value == null ? null : file => wants_add_media = file;
			on_property_changed();
		}
	}

	Action<string> add_to_timeline_;
	public Action<string> add_to_timeline {
		get => add_to_timeline_;
		set {
			if (value == add_to_timeline_) return;
			add_to_timeline_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set.
	string wants_add_media_;
	public string wants_add_media {
		get => wants_add_media_;
		set {
			wants_add_media_ = value;
			on_property_changed();
		}
	}

	string double_click_;
	public string double_click {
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
