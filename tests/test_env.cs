using System.IO;
using System.Runtime.CompilerServices;
using common2.util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test runs against one fresh data folder.
static class test_env {
	[ModuleInitializer]
	internal static void init() {
		dirs.root_dir = Directory.CreateTempSubdirectory("edit_ui_tests").FullName + Path.DirectorySeparatorChar;
	}
}
