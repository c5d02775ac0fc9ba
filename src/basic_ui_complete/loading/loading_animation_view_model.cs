/*
 * Progress and message of the loading animation; each setter raises PropertyChanged only when the
 * value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace basic_ui_complete.loading {
public class loading_animation_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	double percent_;
	// From 0 to 1.
	public double percent {
		get => percent_;
		set {
			if (value == percent_) return;
			percent_ = value;
			on_property_changed();
		}
	}

	string friendly_msg_ = "";
	public string friendly_msg {
		get => friendly_msg_;
		set {
			// Setting the same text again raises nothing.
			if (value == friendly_msg_) return;
			friendly_msg_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
