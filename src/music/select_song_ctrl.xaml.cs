/*
 * Hosts the song list and binds the view to its own select_song_view_model instance.
 */
using Windows.UI.Xaml.Controls;

namespace music {
public sealed partial class select_song_ctrl : UserControl {
	public select_song_view_model model { get; } = new();

	public select_song_ctrl() {
		InitializeComponent();
		DataContext = model;
	}
}
}
