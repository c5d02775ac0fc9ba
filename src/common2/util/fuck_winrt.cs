/*
 * Helpers that poll a condition until it holds, and copy text to the clipboard while ignoring
 * failures.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace common2.util {
public static class fuck_winrt {
	public static async Task wait_until_true(Func<bool> condition) {
		// Checks every 100 ms and never finishes if the condition stays false.
		while (!condition())
			await Task.Delay(100);
	}

	public static void try_copy_to_clipboard(string text) {
		try {
			var package = new DataPackage();
			package.SetText(text);
			// Any exception is swallowed, so the copy can fail silently.
			Clipboard.SetContent(package);
		}
		catch (Exception) {
		}
	}
}
}
