using System.Reflection;

// The app's version: common_util.version_str() and the update check read it.
[assembly: AssemblyVersion("1.0.0.0")]
