using System.Collections.Generic;
using System.ComponentModel;

namespace common2.binding {
// A base for view models with computed properties: expression_value records that its last name
// depends on the others, so invoke() of a source also raises its dependants.
public class calc_binding {
	protected PropertyChangedEventHandler _propertyChanged;

	readonly Dictionary<string, HashSet<string>> dependants_ = new();

	protected T expression_value<T>(T value, params string[] names) {
		var dependant = names[names.Length - 1];
		for (int i = 0; i < names.Length - 1; i++) {
			if (!dependants_.TryGetValue(names[i], out var set))
				dependants_[names[i]] = set = new HashSet<string>();
			set.Add(dependant);
		}
		return value;
	}

	protected void invoke(string name) {
		_propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		if (dependants_.TryGetValue(name, out var set))
			foreach (var dependant in set)
				invoke(dependant);
	}
}
}
