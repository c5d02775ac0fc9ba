using System;
using System.Diagnostics;
using System.Threading;

namespace common2.util.timer_util {
// Calls its action every interval_ms while is_enabled, on the thread that created it (through
// that thread's synchronization context, where it has one). The next tick is timed from the end
// of the last, so slow actions do not pile up.
public class timer {
	readonly Action action_;
	readonly SynchronizationContext context_ = SynchronizationContext.Current;
	readonly Timer timer_;
	bool is_enabled_;

	public timer(Action action, string name) {
		action_ = action;
		this.name = name;
		timer_ = new Timer(_ => {
			if (context_ != null) context_.Post(__ => tick(), null);
			else tick();
		});
		all_timers.inst.add(this);
	}

	public string name { get; }
	public double interval_ms { get; set; } = 1000;
	public long ticks { get; private set; }
	public double spent_ms { get; private set; }

	public bool is_enabled {
		get => is_enabled_;
		set {
			is_enabled_ = value;
			arm();
		}
	}

	void arm() => timer_.Change(is_enabled_ ? TimeSpan.FromMilliseconds(interval_ms) : Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

	void tick() {
		if (!is_enabled_) return;
		var sw = Stopwatch.StartNew();
		action_();
		ticks++;
		spent_ms += sw.Elapsed.TotalMilliseconds;
		arm();
	}
}
}
