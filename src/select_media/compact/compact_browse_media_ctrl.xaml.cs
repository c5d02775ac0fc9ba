/*
 * Lets the user pick media files and copies them into the project folder. It turns list clicks,
 * double taps, pointer moves and the position slider into view-model requests and preview updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using select_media.cache;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace select_media.compact {
public sealed partial class compact_browse_media_ctrl : UserControl {
	public compact_browse_media_view_model model { get; } = new();

	public compact_browse_media_ctrl() {
		InitializeComponent();
		DataContext = model;
	}

	string selected => list.SelectedItem as string;

	async void add_click(object sender, RoutedEventArgs e) {
		var picker = new FileOpenPicker { SuggestedStartLocation = PickerLocationId.VideosLibrary };
		foreach (var type in compact_browse_media_view_model.media_types)
			picker.FileTypeFilter.Add(type);
		// A cancelled picker yields an empty list, so nothing is copied, but the list still
		// refreshes.
		await manual_add_files((await picker.PickMultipleFilesAsync()).ToList<object>());
	}

	// Copies the files into the project's folder and caches their length for the timeline.
	public async Task manual_add_files(IReadOnlyList<object> files) {
		var folder = await StorageFolder.GetFolderFromPathAsync(model.project_folder);
		// Items that are not StorageFile are skipped.
		foreach (var file in files.OfType<StorageFile>()) {
			// A file with the same name already in the folder is overwritten.
			var copy   = await file.CopyAsync(folder, file.Name, NameCollisionOption.ReplaceExisting);
			// Uses whichever of the video and music durations is longer: 0 and 180000 give 180000.
			var length = Math.Max((await copy.Properties.GetVideoPropertiesAsync()).Duration.TotalMilliseconds,
			                      (await copy.Properties.GetMusicPropertiesAsync()).Duration.TotalMilliseconds);
			// A length of 0 is not cached; the cache key is the copy's path, not the picked file's
			// path.
			if (length > 0)
				media_cache.inst.length_ms[copy.Path] = length;
		}
		// Refreshes once, after all the copies are made.
		model.refresh();
	}

	void add_to_end_click(object sender, RoutedEventArgs e) {
		// With nothing selected, no request is sent.
		if (selected != null) model.wants_add_media = selected;
	}

	void list_double_tapped(object sender, DoubleTappedRoutedEventArgs e) {
		if (selected != null) model.double_click = selected;
	}

	void list_selection_changed(object sender, SelectionChangedEventArgs e) {
		// The slider range follows the previewed media's length.
		model.preview(selected);
		position_ctrl.Maximum = model.previewing_video.total_ms;
		// Setting Maximum first keeps 0 in range. When Value changes, position_changed moves the
		// preview back to its start.
		position_ctrl.Value   = 0;
	}

	/// <summary>
	/// The slider value is taken as milliseconds into the previewed media.
	/// </summary>
	void position_changed(object sender, RangeBaseValueChangedEventArgs e) => model.previewing_video.position_ms = e.NewValue;

	void pointer_entered(object sender, PointerRoutedEventArgs e) {
		model.is_hovered = true;
		model.preview(selected);
	}

	void pointer_exited(object sender, PointerRoutedEventArgs e) => model.is_hovered = false;
}
}
