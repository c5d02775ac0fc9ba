/*
 * Holds a pane toggle's title, tooltip, icons and pane type for binding. Only is_selected raises
 * PropertyChanged, and only on a real change, so later changes to the other properties do not
 * reach a bound view.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using common2.util.enums;
using MahApps.Metro.IconPacks;

namespace common2.util.splitter {
// A toolbar button that shows or hides a pane.
public class pane_item : INotifyPropertyChanged {
	bool is_selected_;

	public event PropertyChangedEventHandler PropertyChanged;

	public string title { get; set; }
	public string tooltip { get; set; }
	public PackIconMaterialKind icon { get; set; }
	public PackIconSimpleIconsKind simple_icon { get; set; }
	public pane_item_type type { get; set; }

	public bool is_selected {
		get => is_selected_;
		set {
			if (value == is_selected_) return;
			is_selected_ = value;
			on_property_changed();
		}
	}

	/// <summary>
	/// CallerMemberName fills in the calling property's name, here "is_selected".
	/// </summary>
	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
