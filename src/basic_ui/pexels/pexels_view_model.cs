/*
 * Searches the stock service and downloads a chosen result into the edited project's folder, then
 * signals the downloaded path through double_click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using common2.settings;
using common2.util;
using rel_controls_ui2.@global;

namespace basic_ui.pexels {
// Stock videos and photos from the stock service (the vendor's, at sett.inst.server_url).
public class pexels_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// A plain property, so setting it raises no PropertyChanged.
	/// </summary>
	public bool is_visible { get; set; }

	/// <summary>
	/// The reply is split on newlines with empty lines dropped, then trimmed: "a.mp4\nb.jpg\n"
	/// gives ["a.mp4", "b.jpg"].
	/// </summary>
	public async Task search(string query) =>
		results = (await server_util.call("stock.php", ("query", query))).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).ToList();

	// Downloads into the edited project's folder, then hands the file on.
	public async Task download(string name) {
		// The name is used unescaped for the local path but escaped for the URL, so "my clip.mp4"
		// is requested as "my%20clip.mp4".
		var file = Path.Combine(global_ui_state.inst.edited_project.consolidated_project_folder, name);
		// A failed download leaves double_click unchanged, so listeners see nothing.
		if (await http_util.download_file(sett.inst.server_url + "stock/" + Uri.EscapeDataString(name), file))
			double_click = file;
	}

	IReadOnlyList<string> results_ = new List<string>();
	public IReadOnlyList<string> results {
		get => results_;
		set {
			results_ = value;
			on_property_changed();
		}
	}

	// Notifies on every set.
	string double_click_;
	public string double_click {
		get => double_click_;
		set {
			double_click_ = value;
			on_property_changed();
		}
	}

	/// <summary>
	/// Raises PropertyChanged with the calling setter's name.
	/// </summary>
	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
