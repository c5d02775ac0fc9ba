using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using common2.settings;
using common2.util.enums;
using common2.util.timer_util;
using rel_controls_ui2.interactive_tutorial;
using rel_controls_ui2.ui_project.project;

namespace basic_ui.interactive_tutorial {
// Runs a tutorial: a step ends once option_selected_func says its control was used. After the
// last, the tutorial joins the completed ones and tutorial_complete is raised.
public class interactive_tutorial_view_model : INotifyPropertyChanged {
	readonly timer check_timer_;

	public event PropertyChangedEventHandler PropertyChanged;

	public interactive_tutorial_view_model() {
		check_timer_ = new timer(check, "tutorial") { interval_ms = 300 };
	}

	// The blinking_hint_ctrl that points at each step's control.
	public object hint_ctrl { get; set; }
	public ui_video_project project { get; set; }

	// Null once the last step is done.
	public tutorial_info.step step => tutorial_?.steps.ElementAtOrDefault(step_index_);

	public void check() {
		var ctrl = step == null ? null : tutorial_ctrl_holder.inst.ctrl_by_name(step.ctrl);
		if (ctrl == null || tutorial_ctrl_holder.inst.option_selected_func?.Invoke(ctrl) != true)
			return;
		step_index = step_index_ + 1;
		if (step != null) return;
		check_timer_.is_enabled = false;
		if (!sett.inst.completed_tutorials.Contains(tutorial_.name)) {
			sett.inst.completed_tutorials.Add(tutorial_.name);
			sett.inst.save();
		}
		tutorial_complete = true;
	}

	tutorial_info tutorial_;
	public tutorial_info tutorial {
		get => tutorial_;
		set {
			tutorial_               = value;
			check_timer_.is_enabled = value != null;
			step_index_             = 0;
			on_property_changed();
		}
	}

	int step_index_;
	public int step_index {
		get => step_index_;
		set {
			if (value == step_index_) return;
			step_index_ = value;
			on_property_changed();
		}
	}

	// The requests below notify on every set.
	startup_run_type rerun_main_ctrl_;
	public startup_run_type rerun_main_ctrl {
		get => rerun_main_ctrl_;
		set {
			rerun_main_ctrl_ = value;
			on_property_changed();
		}
	}

	bool tutorial_complete_;
	public bool tutorial_complete {
		get => tutorial_complete_;
		set {
			tutorial_complete_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
