using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using basic_ui.interactive_tutorial;
using common2.util;
using rel_controls_ui2.load_ui_project;
using rel_controls_ui2.ui_project.project;

namespace startup.projects_pane {
// The project picker: a saved project, a new one or a tutorial fills startup and sets go_next.
public class startup_pane_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	public startup_info startup { get; private set; }

	/// <summary>
	/// Read once, when the view model is made, and sorted by name.
	/// </summary>
	public IReadOnlyList<string> projects { get; } = Directory.GetFiles(dirs.projects_dir, "*" + ui_project_save_to_disk.extension)
		.Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();

	public IReadOnlyList<tutorial_info> tutorials { get; } = app_data.section<tutorial_info>("tutorials");

	public void open(string name) {
		var project = ui_video_project.from_json(File.ReadAllText(ui_project_save_to_disk.file_of(name)));
		// startup is set before go_next, so a go_next listener already sees it.
		startup = new startup_info { project = project };
		go_next = true;
	}

	// A new project, in a folder of its own; an empty name, a taken one and one that a file name
	// cannot hold are refused.
	public void create(string name, tutorial_info tutorial = null) {
		// A name of only whitespace counts as empty.
		if (string.IsNullOrWhiteSpace(name)) {
			message = "Please give the new project a name.";
			return;
		}
		// Only the save file is checked. A folder of that name that is left over is reused, since
		// CreateDirectory accepts an existing one.
		if (name.Any(c => @"\/:*?""<>|".Contains(c)) || File.Exists(ui_project_save_to_disk.file_of(name))) {
			message = @"Please give the new project a name that no project has, without \ / : * ? "" < > |.";
			return;
		}
		var folder = dirs.projects_dir + name + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(folder);
		startup = new startup_info {
			is_new_project = true, tutorial = tutorial,
			project        = new ui_video_project { project_name = name, consolidated_project_folder = folder }
		};
		go_next = true;
	}

	string message_ = "";
	public string message {
		get => message_;
		set {
			// The same message set twice notifies once.
			if (value == message_) return;
			message_ = value;
			on_property_changed();
		}
	}

	bool go_next_;
	public bool go_next {
		get => go_next_;
		set {
			// Only a change notifies, so a second open while go_next is true raises nothing.
			if (value == go_next_) return;
			go_next_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
