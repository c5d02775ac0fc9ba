/*
 * Standard paddings and margins, all derived from one 8-pixel unit, so changing d rescales every
 * spacing together.
 */
using Windows.UI.Xaml;

namespace common2.util {
public static class ui_sizes {
	/// <summary>
	/// Each property below builds a new Thickness on every read.
	/// </summary>
	const double d = 8;

	/// <summary>
	/// Thickness takes left, top, right and bottom, so this is 4 px left and right and 2 px top and
	/// bottom.
	/// </summary>
	public static Thickness button_padding      => new(d / 2, d / 4, d / 2, d / 4);
	public static Thickness icon_padding        => new(d / 4);
	public static Thickness margin_left_right   => new(d, 0, d, 0);
	public static Thickness half_distance       => new(d / 2);
	public static Thickness half_distance_left  => new(d / 2, 0, 0, 0);
	public static Thickness half_distance_right => new(0, 0, d / 2, 0);
	public static Thickness margin_left         => new(d, 0, 0, 0);
	public static Thickness margin_right        => new(0, 0, d, 0);
	public static Thickness double_margin_left  => new(2 * d, 0, 0, 0);
	public static Thickness double_margin_right => new(0, 0, 2 * d, 0);
	public static Thickness margin_top_down     => new(0, d, 0, d);
}
}
