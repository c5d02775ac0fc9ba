using System.Collections.Generic;
using System.IO;
using common2.util;
using Newtonsoft.Json;

namespace common2.settings {
// The user's settings, one JSON file in dirs.root_dir: read at first use, written when a value
// changes. Fields are what is saved, so loading does not call the setters.
[JsonObject(MemberSerialization.Fields)]
public class sett {
	static sett inst_;
	public static sett inst => inst_ ??= load();
	public static string file => dirs.root_dir + "settings.json";

	string user_email_               = "";
	string user_name_                = "";
	bool   email_validated_;
	string last_edited_project_name_ = "";
	string last_version_             = "";
	string fingerprint_              = "";
	// The vendor's web service; point it at the stand-in in stubs/vendor_server to try the app.
	string server_url_               = "https://app-host.example/";
	double auto_save_ms_             = 60 * 1000;
	List<string> completed_tutorials_ = new();
	debug_settings debug_            = new();

	public string user_email               { get => user_email_;               set => set(ref user_email_, value); }
	public string user_name                { get => user_name_;                set => set(ref user_name_, value); }
	public bool   email_validated          { get => email_validated_;          set => set(ref email_validated_, value); }
	public string last_edited_project_name { get => last_edited_project_name_; set => set(ref last_edited_project_name_, value); }
	public string last_version             { get => last_version_;             set => set(ref last_version_, value); }
	public string fingerprint              { get => fingerprint_;              set => set(ref fingerprint_, value); }
	public string server_url               { get => server_url_;               set => set(ref server_url_, value); }
	public double auto_save_ms             { get => auto_save_ms_;             set => set(ref auto_save_ms_, value); }
	// Changed in place: the caller calls save().
	public List<string> completed_tutorials => completed_tutorials_;
	public debug_settings debug => debug_;

	public static sett load() => File.Exists(file) ? JsonConvert.DeserializeObject<sett>(File.ReadAllText(file)) : new sett();

	public void save() => File.WriteAllText(file, JsonConvert.SerializeObject(this, Formatting.Indented));

	void set<T>(ref T field, T value) {
		field = value;
		save();
	}

	public class debug_settings {
		public bool show_loading_ctrl_small;
	}
}
}
