using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using log4net.Appender;

namespace common2.util {
public static class exception_util {
	// Called each time statistics logs an exception.
	public static Action on_log_exception;

	// Sends the app's log file to the vendor.
	public static async Task send_logs_via_toolbar() {
		var file = LogManager.GetRepository(typeof(exception_util).Assembly).GetAppenders().OfType<FileAppender>().FirstOrDefault()?.File;
		if (file == null || !File.Exists(file))
			return;
		string text;
		using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			text = await reader.ReadToEndAsync();
		await http_util.post_text(server_util.url("logs.php", ("finger", fingerprint.value())), text);
	}
}
}
