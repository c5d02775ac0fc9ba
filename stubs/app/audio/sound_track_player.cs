using System.Diagnostics;

namespace audio {
// Stand-in for the sound device's player: a clock that runs while playing and makes no sound.
// The video pane starts, stops and moves it.
public class sound_track_player {
	public static sound_track_player inst { get; } = new();

	readonly Stopwatch clock_ = new();
	double start_ms_;

	public bool is_playing => clock_.IsRunning;

	public double position_ms {
		get => start_ms_ + clock_.Elapsed.TotalMilliseconds;
		set {
			start_ms_ = value;
			if (is_playing) clock_.Restart();
			else clock_.Reset();
		}
	}

	public void play() => clock_.Start();

	public void stop() {
		start_ms_ = position_ms;
		clock_.Reset();
	}
}
}
