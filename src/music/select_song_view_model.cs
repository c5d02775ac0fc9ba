/*
 * Exposes a list of song names and a visibility flag for binding, and raises PropertyChanged for
 * each change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using audio;

namespace music {
// The preset songs, read from sounds each time the pane shows.
public class select_song_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	IReadOnlyList<string> songs_ = new List<string>();
	public IReadOnlyList<string> songs {
		get => songs_;
		set {
			// There is no equality check here, so every assignment notifies and each reload
			// refreshes the bound list.
			songs_ = value;
			on_property_changed();
		}
	}

	bool visible_;
	public bool visible {
		get => visible_;
		set {
			if (value == visible_) return;
			visible_ = value;
			on_property_changed();
			// Only a change from false to true reloads, so setting true twice reloads once. Each
			// path from sounds.inst.songs becomes a bare name: a/b/intro.mp3 shows as intro.
			if (value) songs = sounds.inst.songs.Select(Path.GetFileNameWithoutExtension).ToList();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
