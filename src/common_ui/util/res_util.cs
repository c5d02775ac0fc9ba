using System;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace common_ui.util {
// Images from the app package.
public class res_util {
	public static res_util inst { get; } = new();

	// decode_width <= 0 keeps the image's own size.
	public ImageSource res_image(string path, int decode_width) {
		var image = new BitmapImage(new Uri("ms-appx:///" + path));
		if (decode_width > 0)
			image.DecodePixelWidth = decode_width;
		return image;
	}
}
}
