/*
 * Forwards pointer movement, exit and double-tap on the preset list to the view model, and
 * registers the list as a tutorial control.
 */
using common2.util;
using rel_controls_ui2.interactive_tutorial;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace browse_effects {
public sealed partial class browse_effects2_ctrl : UserControl {
	public browse_effects2_view_model model { get; } = new();

	public browse_effects2_ctrl() {
		InitializeComponent();
		DataContext = model;
	}

	void list_pointer_moved(object sender, PointerRoutedEventArgs e) {
		var over = e.OriginalSource as FrameworkElement;
		// The fraction is the pointer's X over the element's width: 30 of 120 px gives 0.25. An
		// element without a preset as DataContext ends the preview.
		model.preview(over?.DataContext as effect_preset, over == null ? 0 : e.get_position(over).X / over.ActualWidth);
	}

	void list_pointer_exited(object sender, PointerRoutedEventArgs e) => model.preview(null, 0);

	void list_double_tapped(object sender, DoubleTappedRoutedEventArgs e) {
		// Only a double-tap on an element whose DataContext is a preset is passed on.
		if ((e.OriginalSource as FrameworkElement)?.DataContext is effect_preset p)
			model.double_click = p;
	}

	public void refresh_presets() => model.refresh_presets();

	/// <summary>
	/// The name is "effects." plus the enum name, for example "effects.text_preset", which tutorial
	/// steps use in ctrl.
	/// </summary>
	public void register_interactive_tutorial_ctrls() => tutorial_ctrl_holder.inst.register_ctrl_by_name(list, "effects." + model.type);
}
}
