/*
 * Holds the app-wide flags, counters and timers that views bind to, raising PropertyChanged only
 * when a value changes. It is created on first access of inst; its constructor reads and updates
 * the settings to work out first run and update. begin_invoke uses the synchronization context
 * captured at creation, so that access must happen on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using common2.settings;
using common2.util.version;

namespace common2 {
// The app's shared state. Created on the UI thread at launch, whose context begin_invoke
// posts to.
public class global_state : INotifyPropertyChanged {
	static global_state inst_;
	/// <summary>
	/// Created lazily on first access.
	/// </summary>
	public static global_state inst => inst_ ??= new global_state();

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Null when created off the UI thread; begin_invoke then runs actions inline.
	/// </summary>
	readonly SynchronizationContext ui_context_ = SynchronizationContext.Current;
	/// <summary>
	/// Runs from creation, measuring total time since the first access.
	/// </summary>
	readonly Stopwatch spent_                   = Stopwatch.StartNew();
	/// <summary>
	/// Runs only while is_in_foreground is true; Stop does not reset it, so it adds up across
	/// foreground periods.
	/// </summary>
	readonly Stopwatch foreground_              = new();

	// Saves and closes the editor, then exits the app; App sets it at launch.
	public Func<Task> exit_app;

	/// <summary>
	/// With no saved email it is a first run. Otherwise a saved last_version different from the
	/// current one means an update; because last_version is overwritten (and sett saves on set)
	/// here, the next launch gives false again.
	/// </summary>
	global_state() {
		is_first_run = string.IsNullOrEmpty(sett.inst.user_email);
		is_update    = !is_first_run && sett.inst.last_version != app_version.current();
		sett.inst.last_version = app_version.current();
		// Taken before any tutorial is finished this session.
		tutorial_completed_count_at_startup = sett.inst.completed_tutorials.Count;
	}

	public bool is_first_run { get; }
	public bool is_update { get; }
	public int tutorial_completed_count_at_startup { get; }
	// The licence type: 0 is the trial. Nothing in this program raises it.
	public int type { get; }

	/// <summary>
	/// Notifies on every set; starting an already running stopwatch has no effect.
	/// </summary>
	public bool is_in_foreground {
		get => foreground_.IsRunning;
		set {
			if (value) foreground_.Start();
			else foreground_.Stop();
			invoke();
		}
	}

	// Nothing sets these two: the sound device is not checked, and no project is recovered.
	public bool has_acm_drivers { get; } = true;
	public bool recovered_last_project { get; }

	/// <summary>
	/// Backing fields for the properties below; can_use_hotkeys starts true, the rest default.
	/// </summary>
	bool can_use_hotkeys_ = true, is_ctrl_pressed_, is_alt_pressed_, is_ready_, after_startup_, show_tutorial_,
	     preset_sounds_loaded_, save_started_, save_complete_, is_saving_;
	DateTime last_mouse_move_, start_tutorial_time_;
	string update_text_ = "";
	int export_count_, export_complete_count_;

	public bool can_use_hotkeys        { get => can_use_hotkeys_;        set => set(ref can_use_hotkeys_, value); }
	public bool is_ctrl_pressed        { get => is_ctrl_pressed_;        set => set(ref is_ctrl_pressed_, value); }
	public bool is_alt_pressed         { get => is_alt_pressed_;         set => set(ref is_alt_pressed_, value); }
	public DateTime last_mouse_move    { get => last_mouse_move_;        set => set(ref last_mouse_move_, value); }
	public bool is_ready               { get => is_ready_;               set => set(ref is_ready_, value); }
	public bool after_startup          { get => after_startup_;          set => set(ref after_startup_, value); }
	public bool show_tutorial          { get => show_tutorial_;          set => set(ref show_tutorial_, value); }
	public DateTime start_tutorial_time { get => start_tutorial_time_;   set => set(ref start_tutorial_time_, value); }
	public bool preset_sounds_loaded   { get => preset_sounds_loaded_;   set => set(ref preset_sounds_loaded_, value); }
	public bool save_started           { get => save_started_;           set => set(ref save_started_, value); }
	public bool save_complete          { get => save_complete_;          set => set(ref save_complete_, value); }
	public bool is_saving              { get => is_saving_;              set => set(ref is_saving_, value); }
	public string update_text          { get => update_text_;            set => set(ref update_text_, value); }
	public int export_count            { get => export_count_;           set => set(ref export_count_, value); }
	public int export_complete_count   { get => export_complete_count_;  set => set(ref export_complete_count_, value); }

	/// <summary>
	/// Posts to the UI thread's queue and returns at once; with no captured context the action runs
	/// synchronously on the caller.
	/// </summary>
	public void begin_invoke(Action a) {
		if (ui_context_ != null) ui_context_.Post(_ => a(), null);
		else a();
	}

	/// <summary>
	/// Settings are saved first; with no exit_app set, the returned task is already complete.
	/// </summary>
	public Task graceful_exit() {
		sett.inst.save();
		return exit_app?.Invoke() ?? Task.CompletedTask;
	}

	/// <summary>
	/// Total time since creation, against time spent only in the foreground.
	/// </summary>
	public double spent_milisecs()      => spent_.ElapsedMilliseconds;
	public double true_spent_millisecs() => foreground_.ElapsedMilliseconds;

	void set<T>(ref T field, T value, [CallerMemberName] string name = null) {
		// Equals compares by value for strings, DateTime and boxed numbers, so equal values raise
		// nothing.
		if (Equals(field, value)) return;
		field = value;
		invoke(name);
	}

	/// <summary>
	/// CallerMemberName supplies the property's name, for example is_in_foreground from its setter.
	/// </summary>
	void invoke([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
}
