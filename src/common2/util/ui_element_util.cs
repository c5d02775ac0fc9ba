/*
 * Extension helpers for XAML elements: visibility as a bool, and a pointer's position relative to
 * a given element.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;

namespace common2.util {
public static class ui_element_util {
	/// <summary>
	/// Hiding uses Collapsed rather than Hidden, so the element also gives up its layout space.
	/// </summary>
	public static void set_visible(this UIElement e, bool visible) => e.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;

	public static bool is_visible(this UIElement e) => e.Visibility == Visibility.Visible;

	public static Point get_position(this PointerRoutedEventArgs a, UIElement relative_to) => a.GetCurrentPoint(relative_to).Position;
}
}
