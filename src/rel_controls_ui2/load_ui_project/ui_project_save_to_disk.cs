/*
 * Saves a ui_video_project as JSON: regular saves overwrite the project's one file, while
 * snapshots add a new timestamped file in a snapshots subfolder. Every write of an instance goes
 * through one lock, so a synchronous save and pending async writes never overlap.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using common2.util;
using rel_controls_ui2.ui_project.project;

namespace rel_controls_ui2.load_ui_project {
// Writes projects to dirs.projects_dir as project_name + extension. The JSON is made on the
// caller's thread; the async kinds write it on another.
public class ui_project_save_to_disk {
	public const string extension = ".cinematic";

	readonly object lock_ = new();

	public static string file_of(string project_name) => dirs.projects_dir + project_name + extension;

	public void save(ui_video_project p) => write(file_of(p.project_name), p.to_json());

	public Task save_async(ui_video_project p) {
		// The JSON is taken before Task.Run, so edits made after the call do not reach this save.
		var (file, text) = (file_of(p.project_name), p.to_json());
		return Task.Run(() => write(file, text));
	}

	public Task save_snapshot_async(ui_video_project p) {
		// The name carries the local time to the second, so two snapshots in the same second share
		// one file.
		var file = dirs.projects_dir + "snapshots" + Path.DirectorySeparatorChar + p.project_name + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + extension;
		var text = p.to_json();
		return Task.Run(() => {
			Directory.CreateDirectory(Path.GetDirectoryName(file)!);
			write(file, text);
		});
	}

	void write(string file, string text) {
		lock (lock_)
			File.WriteAllText(file, text);
	}
}
}
