/*
 * Checks the typed address against a simple pattern and shows a message when it fails. In
 * validate_existing_email mode it then asks the server's is_valid.php, and stores the address as
 * validated only when the answer starts with "1". go_next is raised in both modes and whatever the
 * server answers.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using common2.settings;
using common2.util;

namespace startup {
// Asks for the user's e-mail: on the first run, or to validate the stored one again.
public class welcome_screen_view_model : INotifyPropertyChanged {
	public enum mode_type { first_run, validate_existing_email }

	public event PropertyChangedEventHandler PropertyChanged;

	public mode_type mode { get; set; }
	public string email { get; set; } = "";

	// A malformed address shows a message and does not go on.
	public async Task submit() {
		if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) {
			message = "Please enter a valid e-mail address.";
			return;
		}
		// On first_run the server is not asked and nothing is stored in the settings.
		if (mode == mode_type.validate_existing_email &&
		    (await http_util.read_url(server_util.url("is_valid.php", ("email", email)))).StartsWith("1")) {
			sett.inst.user_email      = email;
			sett.inst.email_validated = true;
		}
		go_next = true;
	}

	string message_ = "";
	public string message {
		get => message_;
		set {
			if (value == message_) return;
			message_ = value;
			on_property_changed();
		}
	}

	bool go_next_;
	public bool go_next {
		get => go_next_;
		set {
			if (value == go_next_) return;
			go_next_ = value;
			on_property_changed();
		}
	}

	void on_property_changed([CallerMemberName] string property_name = null) =>
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
}
}
