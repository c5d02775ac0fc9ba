using System;
using System.IO;

namespace common2.util {
// Each folder ends with a separator and is created when first used.
public static class dirs {
	// The app's local data folder: in UWP this special folder is the package's LocalState.
	public static string root_dir { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar;

	public static string projects_dir        => sub(root_dir, "projects");
	public static string shared_projects_dir => sub(root_dir, "shared");
	public static string my_videos_dir       => sub(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "");
	public static string export_dir          => sub(my_videos_dir, "exports");

	static string sub(string parent, string name) {
		var dir = Path.Combine(parent, name).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(dir);
		return dir;
	}
}
}
