/*
 * Fills the help pane with one hyperlink button for each entry of the bundled help_links list,
 * using its title as text and its url as target.
 */
using System;
using common2.util;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml.Controls;

namespace basic_ui_complete.help {
// The help videos' links, opened in the browser.
public sealed partial class youtube_help_ctrl : UserControl {
	public youtube_help_view_model model { get; } = new();

	public youtube_help_ctrl() {
		InitializeComponent();
		// Each entry needs an absolute url: new Uri throws on a null or relative one.
		foreach (var link in app_data.section<JObject>("help_links"))
			links.Children.Add(new HyperlinkButton { Content = (string)link["title"], NavigateUri = new Uri((string)link["url"]) });
	}
}
}
