/*
 * Runs an export in one call. It first raises wants_save_project so a listener can save the
 * project. It then switches the shared save flags around the render and feeds render progress into
 * progress.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using common2;
using rel_controls_ui2.load_ui_project;
using rel_controls_ui2.ui_project.project;
using video.renderer;

namespace video_pane.save_video {
// The export pane: saves the project, then renders it, keeping global_state's save flags and
// export counts current.
public class save_video_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	public ui_project_save_to_disk project_saver { get; set; }

	public async Task save_video() {
		// This setter notifies even when the value is already true, so each export asks for a save
		// again.
		wants_save_project = true;
		var state = global_state.inst;
		// export_count rises before the render and export_complete_count after it, so the two
		// differ while a render is running.
		state.export_count++;
		state.save_complete = false;
		state.save_started  = true;
		// While is_saving is true, update_guidelines_layers hides guide layers.
		state.is_saving     = true;
		// Each progress report goes through the progress setter, which notifies only on a new
		// value.
		await video_renderer.inst.render(project, p => progress = p);
		state.is_saving     = false;
		state.save_started  = false;
		state.save_complete = true;
		state.export_complete_count++;
	}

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

	double progress_;
	public double progress {
		get => progress_;
		set {
			if (value == progress_) return;
			progress_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set.
	bool go_back_;
	public bool go_back {
		get => go_back_;
		set {
			go_back_ = value;
			on_property_changed();
		}
	}

	bool wants_save_project_;
	public bool wants_save_project {
		get => wants_save_project_;
		set {
			wants_save_project_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
