/*
 * Redraws the tutorial pane on every change the view model raises, placing the blinking hint just
 * under the current step's control.
 */
using common2.util;
using common2.util.enums;
using rel_controls_ui2.interactive_tutorial;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace basic_ui.interactive_tutorial {
// The running tutorial's hint, with the hint control at the step's control; at the end, a button
// for the next tutorial.
public sealed partial class interactive_tutorial_ctrl : UserControl {
	public interactive_tutorial_view_model model { get; } = new();

	public interactive_tutorial_ctrl() {
		InitializeComponent();
		model.PropertyChanged += (s, e) => show();
	}

	void show() {
		var step   = model.step;
		var hint   = model.hint_ctrl as blinking_hint_ctrl;
		// The step names its control; a name not registered with tutorial_ctrl_holder gives null
		// and hides the hint.
		var target = step == null ? null : tutorial_ctrl_holder.inst.ctrl_by_name(step.ctrl) as FrameworkElement;
		this.set_visible(model.tutorial != null);
		// The next button shows only when no step remains, which is also the case with no tutorial
		// at all.
		next_cmd.set_visible(step == null);
		hint_text.Text = step?.hint ?? "Well done!";
		// The point (0, ActualHeight) is the target's bottom-left corner, mapped into the top
		// control's coordinates so the hint sits just below the target.
		if (target == null || !(tutorial_ctrl_holder.inst.top_ctrl is UIElement top)) hint?.hide();
		else hint?.show(step.hint, target.TransformToVisual(top).TransformPoint(new Point(0, target.ActualHeight)));
	}

	/// <summary>
	/// The setter notifies even when the value is unchanged, so each click is seen.
	/// </summary>
	void next_click(object sender, RoutedEventArgs e) => model.rerun_main_ctrl = startup_run_type.tutorials;

	/// <summary>
	/// Clearing the tutorial stops the check timer and hides this control through the change
	/// notification.
	/// </summary>
	public void on_forced_close() => model.tutorial = null;
}
}
