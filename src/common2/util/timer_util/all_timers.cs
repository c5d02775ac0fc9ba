/*
 * Registry that every timer adds itself to in its constructor. dump() writes one line per timer
 * with its interval, tick count and total time spent, under a lock shared with add.
 */
using System.Collections.Generic;
using System.Linq;

namespace common2.util.timer_util {
public class all_timers {
	public static all_timers inst { get; } = new();

	readonly List<timer> timers_ = new();

	internal void add(timer t) {
		lock (timers_) timers_.Add(t);
	}

	public string dump() {
		lock (timers_)
			return string.Join("\n", timers_.Select(t => $"{t.name}: every {t.interval_ms} ms, {t.ticks} ticks, {t.spent_ms:0} ms spent"));
	}
}
}
