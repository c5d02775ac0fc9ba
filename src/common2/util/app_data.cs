using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace common2.util {
// The data that ships with the app, res_ui/app_data.json: one list for each pane that shows one.
public static class app_data {
	static readonly JObject data_ = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "res_ui", "app_data.json")));

	public static List<T> section<T>(string name) => data_[name]!.ToObject<List<T>>();
}
}
