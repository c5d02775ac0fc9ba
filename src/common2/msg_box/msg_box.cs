using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace common2.msg_box {
// A message with an OK button; show_async says whether OK was pressed.
public class msg_box {
	public string text { get; set; } = "";

	public async Task<bool> show_async() => await new ContentDialog {
		Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap }, PrimaryButtonText = "OK"
	}.ShowAsync() == ContentDialogResult.Primary;
}
}
