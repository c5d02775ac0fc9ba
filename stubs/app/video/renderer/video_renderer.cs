using System;
using System.Linq;
using System.Threading.Tasks;
using rel_controls_ui2.ui_project.project;

namespace video.renderer {
// Stand-in for the video renderer: a frame is the names of the items under its time, as text,
// and a render steps through the project's frames reporting progress, writing no video.
public class video_renderer {
	public static video_renderer inst { get; } = new();

	// Whether effects play while an item is moved.
	public bool preview_while_moving { get; set; }

	public string frame_text(ui_video_project p, double ms) =>
		p == null ? "" : string.Join("\n", p.visible_layers().SelectMany(l => l.items).Where(i => i.start_ms <= ms && ms < i.end_ms()).Select(i => i.name));

	public async Task render(ui_video_project p, Action<double> progress) {
		var total_ms = p.total_ms();
		var frame_ms = 1000 / p.frame_rate;
		for (double ms = 0; ms < total_ms; ms += 30 * frame_ms) {
			progress(ms / total_ms);
			await Task.Delay(10);
		}
		progress(1);
	}
}
}
