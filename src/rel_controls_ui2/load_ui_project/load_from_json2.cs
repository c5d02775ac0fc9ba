/*
 * Writes a project and its media files into one zip, and reads such a zip back into a new project.
 * The new project's media paths point into a fresh extraction folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using common2.util;
using rel_controls_ui2.ui_project.media;
using rel_controls_ui2.ui_project.project;

namespace rel_controls_ui2.load_ui_project {
// A project archive: one zip with the project as project.json and its media files under media/.
public class load_from_json2 {
	const string project_entry = "project.json";
	const string media_dir     = "media/";

	public Task to_archive(ui_video_project p, string file) {
		var text  = p.to_json();
		// Collects the media on the calling thread before Task.Run. Media used by several items is
		// stored once, and files missing on disk are left out.
		var media = p.items_of_type<ui_media_part>().Select(m => m.file).Distinct().Where(File.Exists).ToList();
		return Task.Run(() => {
			using var zip = ZipFile.Open(file, ZipArchiveMode.Create);
			using (var writer = new StreamWriter(zip.CreateEntry(project_entry).Open()))
				writer.Write(text);
			// Each file is stored as media/ plus its file name, so C:\clips\a.mp4 becomes
			// media/a.mp4. from_archive relies on this to find it again.
			foreach (var m in media)
				zip.CreateEntryFromFile(m, media_dir + Path.GetFileName(m));
		});
	}

	// Null when the file is no such archive.
	public Task<ui_video_project> from_archive(string path) => Task.Run(() => {
		try {
			using var zip = ZipFile.OpenRead(path);
			var entry = zip.GetEntry(project_entry);
			if (entry == null)
				return null;
			var p      = ui_video_project.from_json(new StreamReader(entry.Open()).ReadToEnd());
			// Ticks give a new folder on each load, so loading the same archive twice does not
			// extract over the first copy.
			var folder = dirs.projects_dir + p.save_file_name_no_ext() + "_" + DateTime.Now.Ticks + Path.DirectorySeparatorChar;
			zip.ExtractToDirectory(folder);
			// Points each media item at its extracted copy, using the same media/ plus file-name
			// rule as to_archive.
			foreach (var m in p.items_of_type<ui_media_part>())
				m.file = folder + media_dir + Path.GetFileName(m.file);
			p.consolidated_project_folder = folder;
			p.is_archive                  = true;
			return p;
		}
		catch (InvalidDataException) {
			// Only an invalid zip becomes null; other exceptions, such as a missing file, surface
			// through the task.
			return null;
		}
	});
}
}
