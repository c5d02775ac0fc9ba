using System;
using System.Collections.Generic;

namespace rel_controls_ui2.interactive_tutorial {
// The controls a tutorial can point at, by name. option_selected_func says whether the user has
// used a control; the panes register their controls as objects, so this stays UI-free.
public class tutorial_ctrl_holder {
	public static tutorial_ctrl_holder inst { get; } = new();

	readonly Dictionary<string, object> ctrls_ = new();

	public object top_ctrl { get; set; }
	public Func<object, bool> option_selected_func { get; set; }

	public void clear() {
		ctrls_.Clear();
		option_selected_func = null;
	}

	public void register_ctrl_by_name(object ctrl, string name) => ctrls_[name] = ctrl;

	public object ctrl_by_name(string name) => ctrls_.TryGetValue(name, out var ctrl) ? ctrl : null;
}
}
