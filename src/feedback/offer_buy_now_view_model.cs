/*
 * Holds the offer's link and button text for offer_buy_now_ctrl. It raises PropertyChanged only
 * when a value really changes, and both values start as empty strings rather than null.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace feedback {
public class offer_buy_now_view_model : INotifyPropertyChanged {
	public event PropertyChangedEventHandler PropertyChanged;

	string link_ = "";
	public string link {
		get => link_;
		set {
			if (value == link_) return;
			link_ = value;
			on_property_changed();
		}
	}

	string offer_text_ = "";
	public string offer_text {
		get => offer_text_;
		set {
			if (value == offer_text_) return;
			offer_text_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
