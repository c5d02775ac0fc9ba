/*
 * Hosts the main editing screen and wires its panes together: the constructor builds the
 * splitters, pane lists and effect browsers, the Loaded handler subscribes to the child view
 * models, starts the timers and runs startup, and the property-change handlers then pass values
 * between the timeline, video, media, properties and export panes. The shared model.project is the
 * hub: assigning it re-points every pane at the new project. A dirty flag set by several handlers
 * is cleared by a timer-driven auto-save or by explicit saves. Keyboard shortcuts arrive through a
 * captured key-down callback and mostly become timeline actions or tool selections. Unloaded and
 * Dispose undo what Loaded and the constructor set up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using audio;
using basic_ui_complete.util;
using browse_effects;
using common_ui.util;
using common2;
using common2.msg_box;
using common2.settings;
using common2.stats;
using common2.util;
using common2.util.enums;
using common2.util.server_events;
using common2.util.splitter;
using common2.util.timer_util;
using common2.util.version;
using log4net;
using media_list_pane.undo;
using rel_controls_ui2.interactive_tutorial;
using rel_controls_ui2.load_ui_project;
using rel_controls_ui2.ui_project.effect;
using rel_controls_ui2.ui_project.media;
using rel_controls_ui2.ui_project.project;
using rel_controls_ui2.@global;
using select_media.cache;
using startup;
using video.video_jpeg;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Windows.System.Display;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using foundation = Windows.Foundation;

namespace edit_ui.main {
public partial class main_ui_ctrl : UserControl, IDisposable {
	static ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod()!.DeclaringType!);

	/// <summary>
	/// Raw key codes cast to VirtualKey so the punctuation keys can be matched as constant case
	/// labels in CoreWindow_KeyDown.
	/// </summary>
	const VirtualKey oem_comma         = (VirtualKey)188;
	const VirtualKey oem_period        = (VirtualKey)190;
	const VirtualKey oem_open_bracket  = (VirtualKey)219;
	const VirtualKey oem_pipe          = (VirtualKey)220;
	const VirtualKey oem_close_bracket = (VirtualKey)221;

	/// <summary>
	/// The view model from the XAML DataContext; its project, show_type and update_text changes
	/// drive most of the rewiring below.
	/// </summary>
	internal main_ui_view_model model;
	bool disposed_;
	startup_info create_info_;
	ui_video_project old_project_;
	/// <summary>
	/// Dirty flag raised by project, properties and sound-effect changes; auto_save consumes it,
	/// and the explicit save actions in the timeline handler clear it so the next timer tick does
	/// not save the same state again.
	/// </summary>
	bool needs_auto_save_;
	timer monitor_end_play_fragment_timer_;
	timer auto_save_timer_;
	timer check_no_movement_timer_;
	timer ping_timer_;
	/// <summary>
	/// End position used by play_fragment; the 50 ms monitor timer stops playback once the sound
	/// track passes it.
	/// </summary>
	double monitor_play_fragment_end_ms_;
	capture_control_keyboard capture_;
	/// <summary>
	/// Kept in a field so Unloaded can remove the same delegate from the global exception hook.
	/// </summary>
	Action save_on_log_exception_;
	/// <summary>
	/// Set by preview_mouse_move on each pointer move; Space and Tab check these instead of
	/// hit-testing at key time.
	/// </summary>
	bool hovering_timeline_pane_;
	bool hovering_video_pane_;
	/// <summary>
	/// Set at the start of Loaded; Model_on_property_changed ignores changes that arrive before it.
	/// </summary>
	bool is_loaded_;

	DisplayRequest fucking_display_request_ = new();

	/// <summary>
	/// The timeline's effect browsers plus the three preset browsers in the left column; all of
	/// them share one preview handler and one project.
	/// </summary>
	IReadOnlyList<browse_effects2_ctrl> effects_ctrls_;
	IReadOnlyList<browse_effects2_ctrl> effects_ctrls_in_main_;
	IReadOnlyList<UserControl> left_pane_ctrls_;
	IReadOnlyList<UserControl> right_pane_ctrls_;

	handle_3way_horiz_splitter horiz_splitter_;
	handle_2way_vert_splitter vert_splitter_;
	/// <summary>
	/// Left and right pane that was selected when the panes were disabled, restored on re-enable;
	/// none means nothing is reselected.
	/// </summary>
	pane_item_type last_left_pane_       = pane_item_type.none;
	pane_item_type last_right_pane_      = pane_item_type.none;

	/// <summary>
	/// Recreated for each assigned project so item changes reach item_property_changed.
	/// </summary>
	monitor_video_project monitor_video_project_;
	ui_project_save_to_disk save_project_to_disk_;

	public main_ui_ctrl(startup_info create_info) {
		save_project_to_disk_ = new();
		// Starting a day back lets the first idle check in check_no_movement collect at once
		// instead of waiting 30 seconds.
		last_gc_sync_call_    = DateTime.Now.AddDays(-1);
		create_info_          = create_info;
		this.InitializeComponent();

		// Only switched on by play_fragment; it polls every 50 ms and turns itself off when the
		// fragment ends.
		monitor_end_play_fragment_timer_ = new timer(monitor_end_play_fragment, "monitor_end_play_fragment") { interval_ms = 50 };

		// Runs from construction, every 2 * 60 * 1000 = 120000 ms, that is every two minutes.
		ping_timer_                      = new timer(do_ping, "ping")                                        { interval_ms = 2 * 60 * 1000, is_enabled = true};

		model          =  DataContext as main_ui_view_model;
		// The project case of this handler is what connects every pane to a project, so it must be
		// subscribed before startup assigns model.project.
		model.PropertyChanged += Model_on_property_changed;

		left_pane_ctrls_  = new UserControl [] {my_media_ctrl, texts_ctrl, shapes_ctrl, masks_ctrl, select_song_ctrl, pexels_ctrl };
		right_pane_ctrls_ = new UserControl [] { properties_ctrl, about_ctrl, help_ctrl, export_video_ctrl };

		// Three columns: left panes start 440 wide, right panes 340, and the middle column takes
		// the rest.
		horiz_splitter_ = new(top_grid, left_panes, mid_pane, right_panes, h_split0, h_split1) { grid0_width = 440, grid2_width = 340 };
		vert_splitter_  = new handle_2way_vert_splitter(grid, top_grid, bottom_grid, v_split) { fixed_grid_height = 420 };

		// Selecting a pane deselects its siblings in these handlers, which gives each column
		// radio-button behaviour.
		foreach (var pane in model.left_panes) {
			pane.PropertyChanged += left_Pane_PropertyChanged;
		}

		foreach (var pane in model.right_panes) {
			pane.PropertyChanged += right_Pane_PropertyChanged;
		}

		// Copying the timeline's minimum height onto its row before adjust_min_height keeps the
		// vertical splitter from squeezing the timeline below it.
		bottom_grid.MinHeight = timeline_pane.MinHeight;

		vert_splitter_.adjust_min_height();

		// These three share one browser type and differ only by the preset kind they list.
		texts_ctrl.model.type  = browse_effects2_view_model.view_type.text_preset;
		shapes_ctrl.model.type = browse_effects2_view_model.view_type.shape_preset;
		masks_ctrl.model.type  = browse_effects2_view_model.view_type.mask_preset;

		about_ctrl.send_logs = () => { common2.util.exception_util.send_logs_via_toolbar(); };

		about_ctrl.export = async () => {
			await export_project();
		};

		// The list is built from the timeline's browsers first, then the three in the main view,
		// and the combined list is used for project assignment, preview forwarding, preset refresh
		// and tutorial registration.
		var effects_ctrls = timeline_pane.browse_effects_ctrls().ToList();
		effects_ctrls_in_main_ = new[] { texts_ctrl, shapes_ctrl, masks_ctrl };
		effects_ctrls.AddRange(effects_ctrls_in_main_);
		effects_ctrls_ = effects_ctrls;

		foreach (browse_effects2_ctrl ctrl in effects_ctrls_) {
			ctrl.model.PropertyChanged += preview_effect_Model_PropertyChanged;
		}


		properties_ctrl.model.PropertyChanged   += properties_Model_PropertyChanged;
		pexels_ctrl.model.PropertyChanged       += pexels_Model_PropertyChanged;

		// Debug setting: shrink the loading overlay to a centred 400x300 box so the editor stays
		// visible behind it.
		if (common2.settings.sett.inst.debug.show_loading_ctrl_small) {
			loading_ctrl.Width               =  400;
			loading_ctrl.Height              =  300;
			loading_ctrl.HorizontalAlignment =  HorizontalAlignment.Center;
			loading_ctrl.VerticalAlignment   =  VerticalAlignment.Center;
		}


	}

	void Model_on_property_changed(object sender, PropertyChangedEventArgs a) {
		// Changes before Loaded fire the assertion and are then dropped.
		release.assert(is_loaded_);
		if (!is_loaded_) {
			return;
		}

		try {
			switch (a.PropertyName) {
			// A new project is pushed into every pane, the item monitor is rebuilt and the
			// project's own change handler is moved from the previous project to this one so a
			// replaced project no longer drives the UI.
			case nameof(main_ui_view_model.project):
				foreach (var ctrl in effects_ctrls_)
					ctrl.model.project = model.project;

				timeline_pane.model.project       =  model.project;
				video_pane.model.project          =  model.project;
				video_pane.model.total_ms         =  model.project.total_ms();

				export_video_ctrl.model.project = model.project;
				export_video_ctrl.model.project_saver = save_project_to_disk_;


				my_media_ctrl.model.project_guid   = model.project.guid;
				my_media_ctrl.model.project_folder = model.project.consolidated_project_folder;
				my_media_ctrl.model.shared_folder  = dirs.shared_projects_dir;
				global_ui_state.inst.edited_project = model.project;

				monitor_video_project_      = new monitor_video_project(model.project) { on_item_change = item_property_changed };

				project_frame_rate_change();

				// Without this unsubscribe both the old and the new project would raise saves and
				// platform updates.
				if (old_project_ is not null)
					old_project_.PropertyChanged -= Project_PropertyChanged;
				model.project.PropertyChanged += Project_PropertyChanged;
				old_project_     =  model.project;

				on_platform_changed();
				break;
			case nameof(model.show_type):
				update_ui_from_show_type();
				break;
			case nameof(main_ui_view_model.update_text):
				// The update button blinks for 10 seconds only when an update exists and the
				// loading overlay is gone; otherwise the blink would run unseen.
				if (model.has_update && !loading_ctrl.is_visible()) {
					blink_update_cmd();
				}
				break;
			}
		}
		catch (Exception excp) {
			logger.Error("microsoft is a pile of crap: " + excp);
		}


	}

	/// <summary>
	/// Every effect browser writes into the same video pane fields, so the browser that raised the
	/// most recent change decides what is previewed.
	/// </summary>
	private void preview_effect_Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		var p = sender as browse_effects2_view_model;
		release.assert(p != null);
		switch (e.PropertyName) {
		case nameof(browse_effects2_view_model.show_preview):
			video_pane.model.show_preview = p.show_preview;
			break;
		case nameof(browse_effects2_view_model.preview_percent):
			video_pane.model.preview_percent = p.preview_percent;
			break;
		case nameof(browse_effects2_view_model.effect_id):
			video_pane.model.effect_id = p.effect_id;
			break;
		// A double-click in a browser is handed to the timeline, which adds the clicked item
		// there.
		case nameof(browse_effects2_view_model.double_click):
			timeline_pane.double_click(p.double_click);
			break;
		}
	}

	private void pexels_Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(pexels_ctrl.model.double_click):
			timeline_pane.double_click(pexels_ctrl.model.double_click);
			break;
		}
	}

	/// <summary>
	/// When pane A becomes selected, each other pane is set to false; those nested events find A
	/// still selected, so the column stays open, and the title, icon and visible control follow A.
	/// </summary>
	private void left_Pane_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		var pane = sender as pane_item;

		if (e.PropertyName == nameof(pane_item.is_selected)) {
			if (pane.is_selected) {
				foreach(pane_item item in model.left_panes.Where(p => p != pane)) {
					item.is_selected = false;
				}

				horiz_splitter_.show_grid0    =  true;

				model.left_pane_title       = pane.title;
				model.left_pane_icon        = pane.icon;
				model.left_pane_simple_icon = pane.simple_icon;
				update_pane_visibility();
				track_event.click_pane(pane.type.ToString());
			}

			// Deselecting the last selected pane collapses the whole left column.
			if (model.left_panes.All(p => !p.is_selected)) {
				horiz_splitter_.show_grid0   =  false;
			}
		}

	}

	/// <summary>
	/// Same radio behaviour as the left column, collapsing the right column when nothing is
	/// selected.
	/// </summary>
	private void right_Pane_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		var pane = sender as pane_item;

		if (e.PropertyName == nameof(pane_item.is_selected)) {
			if (pane.is_selected) {
				foreach(pane_item item in model.right_panes.Where(p => p != pane))
					item.is_selected = false;
				horiz_splitter_.show_grid2    =  true;
				model.right_pane_title        =  pane.title;
				model.right_pane_icon         =  pane.icon;

				update_pane_visibility();
				track_event.click_pane(pane.type.ToString());
			}

			if (model.right_panes.All(p => !p.is_selected)) {
				horiz_splitter_.show_grid2    =  false;
			}


		}
	}

	/// <summary>
	/// First visible child of the left column, or null when none is shown; update_pane_visibility
	/// and enable_all_but_right_pane test for null.
	/// </summary>
	UserControl left_pane_visible_ctrl() {
		foreach (var ctrl in left_panes.Children.OfType<UserControl>()) {
			if (ctrl.Visibility == Visibility.Visible)
				return ctrl;
		}

		return null!;
	}

	/// <summary>
	/// Same search over the right column.
	/// </summary>
	UserControl right_pane_visible_ctrl() {
		foreach (var ctrl in right_panes.Children.OfType<UserControl>()) {
			if (ctrl.Visibility == Visibility.Visible)
				return ctrl;
		}

		return null!;
	}


	void blink_update_cmd() {
		// The blinking helper is created for its side effect on update_cmd; the reference is not
		// kept.
		new blinking_ctrl(update_cmd) { blink_time_ms = 1000 * 10, is_blinking = true };
	}

	/// <summary>
	/// While playing, every pane control is disabled; the properties control is skipped here
	/// because the timeline handler sets its model's enabled flag instead.
	/// </summary>
	void update_pane_is_enabled() {
		foreach (UserControl ctrl in left_pane_ctrls_) {
			ctrl.IsEnabled = !timeline_pane.model.is_playing;
		}
		foreach (UserControl ctrl in right_pane_ctrls_.Where(ctrl => ctrl != properties_ctrl)) {
			ctrl.IsEnabled = !timeline_pane.model.is_playing;
		}

		right_panes_ctrl.IsEnabled = !timeline_pane.model.is_playing;
		left_panes_ctrl.IsEnabled  = !timeline_pane.model.is_playing;
	}



	/// <summary>
	/// Shows exactly the controls whose pane items are selected, then copies the shown control's
	/// MinWidth to its column so the splitter cannot make the column narrower than that control
	/// needs.
	/// </summary>
	void update_pane_visibility() {
		my_media_ctrl.set_visible(model.pane(pane_item_type.browse_media).is_selected);
		texts_ctrl.set_visible(model.pane(pane_item_type.text).is_selected);
		shapes_ctrl.set_visible(model.pane(pane_item_type.shape).is_selected);
		masks_ctrl.set_visible(model.pane(pane_item_type.mask).is_selected);
		select_song_ctrl.set_visible(model.pane(pane_item_type.music).is_selected);
		pexels_ctrl.set_visible(model.pane(pane_item_type.pexels).is_selected);

		properties_ctrl.set_visible(model.pane(pane_item_type.properties).is_selected);
		about_ctrl.set_visible(model.pane(pane_item_type.settings).is_selected);
		help_ctrl.set_visible(model.pane(pane_item_type.help).is_selected);
		export_video_ctrl.set_visible(model.pane(pane_item_type.download_video).is_selected);

		// Some browsers also track visibility in their view model, separate from the control's own
		// visibility.
		texts_ctrl.model.is_visible  = model.pane(pane_item_type.text).is_selected;
		shapes_ctrl.model.is_visible = model.pane(pane_item_type.shape).is_selected;
		masks_ctrl.model.is_visible  = model.pane(pane_item_type.mask).is_selected;
		select_song_ctrl.model.visible = model.pane(pane_item_type.music).is_selected;
		help_ctrl.model.is_visible   = model.pane(pane_item_type.help).is_selected;
		pexels_ctrl.model.is_visible = model.pane(pane_item_type.pexels).is_selected;

		{
			UserControl left_handle = left_pane_visible_ctrl();
			UserControl right_handle= right_pane_visible_ctrl();
			// With no visible control the column keeps the MinWidth it had before.
			if (left_handle is not null) {
				left_panes.MinWidth  = left_handle.MinWidth;
			}

			if (right_handle is not null) {
				right_panes.MinWidth  = right_handle.MinWidth;
			}
		}

		horiz_splitter_.adjust_min_width();

	}

	void project_frame_rate_change() {

	}

	/// <summary>
	/// Reacts to changes raised by the current project only; the subscription is moved on every
	/// project change.
	/// </summary>
	async void Project_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(model.project.needs_save):
			// The debug line is written once per dirty period, not on every change.
			if (!needs_auto_save_) {
				needs_auto_save_ = true;

				logger.Debug("needs save");
			}
			break;
		case nameof(model.project.frame_rate):
			project_frame_rate_change();
			break;
		case nameof(model.project.change_operation_complete):
			on_change_operation_complete();
			break;
		case nameof(model.project.video_ratio):
			// A ratio change is saved at once instead of waiting for the auto-save tick.
			video_pane.model.video_ratio = model.project.video_ratio;
			save_project_to_disk_.save(model.project);
			break;
		case nameof(model.project.meta_properties):
		case nameof(model.project.platform_change):
			on_platform_changed();
			break;
		}
	}

	/// <summary>
	/// Maps the project's current platform onto the media pane filter: none leaves the filter as it
	/// was, each recognised platform type is copied, and any other type clears it to null.
	/// </summary>
	private void on_platform_changed() {
		switch (model.project.meta_properties.cur_platform.type) {
		case platform_type.none:
			break;
		case platform_type.facebook:
			my_media_ctrl.model.platform_type = platform_type.facebook;
			break;
		case platform_type.instagram:
			my_media_ctrl.model.platform_type = platform_type.instagram;
			break;
		case platform_type.tiktok:
			my_media_ctrl.model.platform_type = platform_type.tiktok;
			break;
		default:
			my_media_ctrl.model.platform_type = null;
			break;
		}
	}

	void on_change_operation_complete() {
		handle_no_selection();
	}


	/// <summary>
	/// A selected mask with a selected sub item shows only that sub item in the properties pane;
	/// otherwise the item is passed to the project's get_item_and_media_effects and that list is
	/// shown.
	/// </summary>
	IReadOnlyList<media_timeline_item> get_properties_items(media_timeline_item item) {
		if (item is ui_mask mask) {
			var sub = mask.sub_items.FirstOrDefault(i => i.is_selected);
			if (sub != null) {
				return new[] { sub };
			}
		}

		return model.project.get_item_and_media_effects(item);
	}

	/// <summary>
	/// Called by the project monitor for each item property change; selection changes update the
	/// properties pane and every change is forwarded to the video pane afterwards.
	/// </summary>
	void item_property_changed(media_timeline_item item, string property_name) {
		switch (property_name) {
		case nameof(item.is_selected):
			// Transitions never fill the properties pane; a deselect or a transition selection
			// clears it only when no other item is selected.
			if (item.is_selected && !item.is_transition()) {
				properties_ctrl.model.items = get_properties_items(item);
				properties_ctrl.model.has_name = model.project.type != project_type_enum.screen_recording;
			}
			else {
				handle_no_selection();

				// When a sub item is deselected, after 100 ms the first selected non-transition
				// item, if there is one, is shown in the properties pane again.
				if (item.is_sub_item) {
					common_util.postpone(() => {
						var parent = model.project.items_no_transitions().FirstOrDefault(i => i.is_selected);
						if (parent != null) {
							properties_ctrl.model.items = get_properties_items(parent);
							properties_ctrl.model.has_name = model.project.type != project_type_enum.screen_recording;
						}
					}, 100);
				}
			}

			break;
		// Sound effect edits only mark the project dirty; the auto-save timer writes them later.
		case "keyframe_sound_effect_change" or "sound_effect_change":
			needs_auto_save_ = true;
			break;
		}

		video_pane.item_property_changed(item, property_name);

	}

	void do_ping() {
		track_event.ping();
	}



	/// <summary>
	/// Picks the earliest-starting visible item, and among equal start times the one with the
	/// highest video layer index; two items at 0 ms on layers 1 and 3 select the layer 3 item.
	/// </summary>
	void select_first_item() {
		if (model.project.visible_layers().Any(l => l.item_count() > 0)) {
			var item = model.project.items_no_transitions().Where(i => i.layer_is_visible_in_ui()).OrderBy(i => i.start_ms)
			              .ThenByDescending(i => i.video_layer_index).First();
			item.is_selected = true;
		}
	}

	/// <summary>
	/// timeline_pane.model.is_enabled doubles as the current state, so a repeated call with the
	/// same value returns early and does not overwrite the remembered left pane.
	/// </summary>
	void enable_toolbar_panes_commands_save_left_pane(bool enable) {
	   if (timeline_pane.model.is_enabled == enable)
		  return; 
		
		if (!enable) {
			// Disabling remembers which left pane was open; enabling reopens it, or clears every
			// left selection when none was open.
			last_left_pane_=   model.left_panes.FirstOrDefault(p => p.is_selected)?.type ?? 
			                  pane_item_type.none;
		}
		else {
			if (last_left_pane_ != pane_item_type.none) {
				model.left_panes.First(p=> p.type == last_left_pane_).is_selected = true;
			}
			else {
				foreach (var pane_item in model.left_panes) {
					pane_item.is_selected = false;
				}
			}
		}
		
		
		right_panes_ctrl.IsEnabled = enable;
		left_panes_ctrl.IsEnabled  = enable;
		// Disabled panes are dimmed to 30 percent opacity rather than hidden.
		var opacity = enable ? 1.0 : 0.3;
		left_panes_ctrl.Opacity = opacity;
		right_panes_ctrl.Opacity = opacity;
		timeline_pane.model.is_enabled = enable;
		


	}

	/// <summary>
	/// Used around export: disabling remembers the open right pane, and re-enabling reopens it, so
	/// after going back from export the user returns to the pane they had before.
	/// </summary>
	void enable_all_but_right_pane(bool enable) {
		if (timeline_pane.model.is_enabled == enable)
			return;

		if (!enable) {
			last_right_pane_=   model.right_panes.FirstOrDefault(p => p.is_selected)?.type ?? 
			                 pane_item_type.none;
		}
		else {
			if (last_right_pane_ != pane_item_type.none) {
				model.right_panes.First(p=> p.type == last_right_pane_).is_selected = true;
			}
			else {
				foreach (var pane_item in model.right_panes) {
					pane_item.is_selected = false;
				}
			}
		}
		
		


		right_panes_ctrl.IsEnabled = enable;
		left_panes_ctrl.IsEnabled  = enable;
		var opacity = enable ? 1.0 : .3;
		left_panes_ctrl.Opacity = opacity;
		right_panes_ctrl.Opacity = opacity;

		video_pane.IsEnabled       = enable;
		
		// The visible left control is toggled too, and only when one is shown.
		if (left_pane_visible_ctrl() != null) {
			left_pane_visible_ctrl().IsEnabled = enable;
		}

		timeline_pane.model.is_enabled = enable;
	}

	async void my_media_Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(my_media_ctrl.model.wants_add_media):
			// The media pane requests an append; the timeline adds the media at its end.
			await timeline_pane.add_media_at_end(my_media_ctrl.model.wants_add_media);
			break;

		case nameof(my_media_ctrl.model.add_to_timeline):
			// The media pane's add_to_timeline value is attached to the timeline's
			// platform_music_to_timeline event.
			timeline_pane.platform_music_to_timeline += my_media_ctrl.model.add_to_timeline;
			break;
		case nameof(my_media_ctrl.model.double_click):
			await timeline_pane.double_click(my_media_ctrl.model.double_click);
			break;
		}
	}

	/// <summary>
	/// Copies the media pane's preview video state into the video pane so the preview shows its
	/// name, length and position.
	/// </summary>
	void add_media_Previewing_video_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(my_media_ctrl.model.previewing_video.total_ms):
			video_pane.model.preview_video_total_ms = my_media_ctrl.model.previewing_video.total_ms;
			break;
		case nameof(my_media_ctrl.model.previewing_video.video_name):
			video_pane.model.preview_video_name = my_media_ctrl.model.previewing_video.video_name;
				break;
		case nameof(my_media_ctrl.model.previewing_video.position_ms):
			video_pane.model.preview_video_position_ms = my_media_ctrl.model.previewing_video.position_ms;
				break;
		
		}
		
		
	}

	/// <summary>
	/// Play state and position flow from the video pane to the timeline here, and back in the
	/// timeline handler; each handler only copies one direction.
	/// </summary>
	async void video_pane_Model_PropertyChanged(object sender, PropertyChangedEventArgs pe) {
		switch (pe.PropertyName) {
		case nameof(video_pane.model.is_playing):
			timeline_pane.model.is_playing = video_pane.model.is_playing;
			break;
		case nameof(video_pane.model.position_ms):
			timeline_pane.model.playhead_ms = video_pane.model.position_ms;
			break;
		case nameof(video_pane.model.create_video_click):
			// Export starts only for projects of at least 500 ms: the project is saved, everything
			// but the right column is locked, and the export pane is opened.
			if (model.project.total_ms() >= 500) {
				save_project_to_disk_.save(model.project);
				enable_all_but_right_pane(false);
			
				// Resetting go_back first lets a later true value raise a change that
				// export_Model_PropertyChanged sees.
				export_video_ctrl.model.go_back = false;
				model.pane(pane_item_type.download_video).is_selected = true;
			}
			break;
		case nameof(video_pane.model.can_export_now):
			model.can_export_now = video_pane.model.can_export_now;
			break;
		case nameof(video_pane.model.wants_refresh_properties):
			properties_ctrl.refresh();
			break;
		}
	}

	/// <summary>
	/// Routes timeline requests to the video, media and properties panes and to saving; most cases
	/// copy one value across.
	/// </summary>
	async void timeline_pane_Model_on_property_changed(object? sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(timeline_pane.model.is_playing):
			// When the timeline asks for a play state the video pane does not have, play is
			// toggled; if the toggle did nothing, for example because the project has no items,
			// the timeline's flag is set back to the video pane's state on a later dispatcher turn
			// so its play control reverts.
			if (video_pane.model.is_playing != timeline_pane.model.is_playing) {
				var was_playing = video_pane.model.is_playing;
				toggle_play();
				if (was_playing == video_pane.model.is_playing) {
					global_state.inst.begin_invoke(() => {
						timeline_pane.model.is_playing = video_pane.model.is_playing;
					});
				}
			}

			properties_ctrl.model.enabled = !timeline_pane.model.is_playing;
			update_pane_is_enabled();

			break;
		case nameof(timeline_pane.model.total_ms):
			video_pane.model.total_ms = timeline_pane.model.total_ms;
			break;
		case nameof(timeline_pane.model.mouse_ms):
			video_pane.model.mouse_position_ms = timeline_pane.model.mouse_ms;
			break;
		case nameof(timeline_pane.model.playhead_ms):
			video_pane.model.position_ms = timeline_pane.model.playhead_ms;
			properties_ctrl.model.ms     = timeline_pane.model.playhead_ms;
			break;
		case nameof(timeline_pane.model.wants_edit_music):
			model.pane(pane_item_type.music).is_selected = true;
			break;
		case nameof(timeline_pane.model.hovering):
			video_pane.model.hovering = timeline_pane.model.hovering;
			break;
		case nameof(timeline_pane.model.play_quality_index):
			// The timeline's quality selection index is cast directly to the play quality enum, so
			// the two orderings must match.
			video_pane.model.play_quality = (play_quality_type) timeline_pane.model.play_quality_index;
			break;
		case nameof(timeline_pane.model.dropped_files):
			await my_media_ctrl.manual_add_files(timeline_pane.model.dropped_files);
			break;
		case nameof(timeline_pane.model.wants_action):
			// Only undo and redo are handled here; other wanted actions are left to the timeline
			// pane.
			await handle_wants_timeline_action();
			break;
		case nameof(timeline_pane.model.wants_moving_preview):
			video_pane.play_effect().preview_while_moving = timeline_pane.model.wants_moving_preview;
			break;
		case nameof(timeline_pane.model.wants_refresh_properties):
			properties_ctrl.refresh();
			break;
		case nameof(timeline_pane.model.wants_refresh_presets):
			foreach (var ctrl in effects_ctrls_)
				ctrl.refresh_presets();
			break;

		// An explicit save clears the dirty flag so the auto-save timer does not repeat it.
		case nameof(timeline_pane.model.wants_save):
			save_project_to_disk_.save(model.project);
			needs_auto_save_ = false;
			break;

		case nameof(timeline_pane.model.wants_save_snapshot):
			save_project_to_disk_.save_snapshot_async(model.project);
			needs_auto_save_ = false;
			break;

		}
	}

	/// <summary>
	/// Going back from export unlocks the panes and restores the remembered right pane.
	/// </summary>
	void export_Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(export_video_ctrl.model.go_back):
			if (export_video_ctrl.model.go_back)
				enable_all_but_right_pane(true);
			break;
		case nameof(export_video_ctrl.model.wants_save_project):
			save_project_to_disk_.save(model.project);
			break;
		}
	}


	void properties_Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		// Keyframe requests from the properties pane are passed to the timeline, which owns the
		// keyframes.
		case nameof(properties_ctrl.model.wants_add_keyframe):
			timeline_pane.model.add_keyframe = properties_ctrl.model.wants_add_keyframe;
			break;
		case nameof(properties_ctrl.model.wants_del_keyframe):
			timeline_pane.model.del_keyframe = properties_ctrl.model.wants_del_keyframe;
			break;
		case nameof(properties_ctrl.model.needs_save):
			needs_auto_save_ = true;
			break;
		}
	}

	async void tutorial_ctrl_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		case nameof(tutorial_ctrl.model.rerun_main_ctrl):
			model.rerun_main_ctrl = tutorial_ctrl.model.rerun_main_ctrl;
			break;

		case nameof(tutorial_ctrl.model.tutorial_complete):
			// The offer control is shown only when at least two tutorials are complete and the
			// count changed since startup, so a tutorial finished in this session triggers it and
			// earlier completions alone do not.
			if (common2.settings.sett.inst.completed_tutorials.Count >= 2 &&
			    common2.settings.sett.inst.completed_tutorials.Count !=
			    common2.global_state.inst.tutorial_completed_count_at_startup) {
				await Task.Delay(1500);
				// FindName is called for its side effect of creating the named element before it
				// is shown.
				FindName(nameof(grab_offer_ctrl));
				grab_offer_ctrl.set_visible(true);
			}

			break;
		}
	}

	/// <summary>
	/// Unmodified keys that the media pane uses itself; CoreWindow_KeyDown leaves them to that pane
	/// while it is hovered.
	/// </summary>
	bool is_shortcut_for_add_media_pane(VirtualKey vk) {
		bool is_ctrl  = global_state.inst.is_ctrl_pressed;
		bool is_shift = Window.Current!.CoreWindow.GetAsyncKeyState(VirtualKey.Shift) == Windows.UI.Core.CoreVirtualKeyStates.Down;
		bool is_alt   = Window.Current!.CoreWindow.GetAsyncKeyState(VirtualKey.Menu ) == Windows.UI.Core.CoreVirtualKeyStates.Down;
		switch (vk) {
		case VirtualKey.Back:
		case VirtualKey.Left:
		case VirtualKey.Right:
		case VirtualKey.Up:
		case VirtualKey.Down:
		case VirtualKey.Delete:
		case VirtualKey.I:
		case VirtualKey.O:
		case VirtualKey.E:
			if (!is_ctrl && !is_shift && !is_alt)
				return true;
			break;

		}

		return false;
	}

	/// <summary>
	/// Keys the video pane handles when the pointer is over it.
	/// </summary>
	bool is_shortcut_for_video_pane(VirtualKey vk) =>
		vk switch {
			VirtualKey.Tab    => true,
			VirtualKey.Left  => true,
			VirtualKey.Right => true,
			VirtualKey.Up    => true,
			VirtualKey.Down  => true,
			_                => false
		};

	/// <summary>
	/// Global key handler: it ignores keys outside the video show type, without a project, before
	/// Loaded or while hotkeys are blocked, then lets hovered panes claim their keys before mapping
	/// the rest.
	/// </summary>
	async void CoreWindow_KeyDown(capture_control_keyboard.key_event args) {
		if (model.show_type != main_ui_view_model.video_pane_show_type.video)
			return;
		if (model.project == null) return;
		if (!is_loaded_) return;
		if (!global_state.inst.can_use_hotkeys)
			return;

		// During playback only Enter and Space get through, plus T in debug builds.
		if (timeline_pane.model.is_playing) {
			bool ok_during_play = false;
			switch (args.VirtualKey) {
			case VirtualKey.Enter:
			case VirtualKey.Space:
				ok_during_play = true;
				break;
			case VirtualKey.T:
				if(common_util.is_debug)
					ok_during_play = true;
				break;
			}
			if(!ok_during_play)
				return;
		}

		if (is_shortcut_for_add_media_pane(args.VirtualKey)) {
			if (my_media_ctrl.model.is_hovered)
				return;
		}
		if (is_shortcut_for_video_pane(args.VirtualKey)) {
			if (video_pane.model.is_hovered) {
				video_pane.CoreWindow_KeyDown(args);
				return;
			}
		}

		bool is_ctrl  = global_state.inst.is_ctrl_pressed;
		bool is_shift = Window.Current!.CoreWindow.GetAsyncKeyState(VirtualKey.Shift) == Windows.UI.Core.CoreVirtualKeyStates.Down;
		bool is_alt   =  global_state.inst.is_alt_pressed;

		// Cases are tried in order and the first match wins, so the modifier guards separate each
		// key's meanings: Ctrl+X cuts, Ctrl+Alt+X is overwrite-paste, Ctrl+B picks the blade tool
		// and plain B blades at the playhead.
		switch (args.VirtualKey) {
		case VirtualKey.Z when is_ctrl:
			await undo_now();
			break;
		case VirtualKey.Y when is_ctrl:
			await redo_now();
			break;
		case VirtualKey.Space when !is_ctrl && !is_shift:
			if (can_toggle_play())
				toggle_play();
			break;
		case VirtualKey.Enter when !is_alt && !is_ctrl && !is_shift:
			// Enter stops playback and returns to the start, and Ctrl+Enter centres the playhead;
			// both do nothing while the timeline is disabled.
			if (timeline_pane.model.is_enabled) {
				video_pane.stop_play();
				timeline_pane.go_to_start();
			}

			break;
		case VirtualKey.Enter when !is_alt && is_ctrl && !is_shift:
			if (timeline_pane.model.is_enabled) {
				timeline_pane.bring_playhead_into_center_of_view();
			}

			break;
		case VirtualKey.C when is_ctrl && !is_shift && !is_alt:
			set_timeline_action(common2.global_action.action_type.copy);
			break;
		case VirtualKey.X when (is_ctrl && !is_shift && !is_alt):
			set_timeline_action(common2.global_action.action_type.cut);
			break;
		case VirtualKey.X when (is_ctrl && !is_shift && is_alt): 
			set_timeline_action(common2.global_action.action_type.overwrite_paste);
			break;
		case VirtualKey.V when is_ctrl:
			set_timeline_action(common2.global_action.action_type.paste);
			break;
		case VirtualKey.N when !is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.normal);
			break;
		case VirtualKey.B when is_ctrl && !is_shift && !is_alt:
			set_timeline_tool(timeline_tool_action_type.blade);
			break;
		case VirtualKey.B when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.blade_here();
			break;
		case VirtualKey.J when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.model.wants_action = new() { type = global_action.action_type.blade};

			break;
		case VirtualKey.F when !is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.fit_to_timeline);
			break;
		case VirtualKey.D when is_ctrl && !is_shift && !is_alt:
			set_timeline_tool(timeline_tool_action_type.disable);
			break;
		case VirtualKey.D when !is_ctrl && !is_shift && !is_alt:
			set_timeline_action(common2.global_action.action_type.duplicate);
			break;
		case VirtualKey.P when !is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.precise);
			break;
		case VirtualKey.R when is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.roll);
			break;
		case VirtualKey.R when !is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.ripple);
			break;
		case VirtualKey.S when !is_ctrl && !is_shift:
			set_timeline_tool(timeline_tool_action_type.slip);
			break;
		case VirtualKey.I when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.start_sub_segment();
			break;
		case VirtualKey.O when is_ctrl && !is_shift && !is_alt:
			timeline_pane.model.wants_action = new()  {type = global_action.action_type.extract};
			break;
		case VirtualKey.O when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.end_sub_segment();
			break;
		case oem_pipe when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.blade_here();
			break;
		case oem_open_bracket when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.start_sub_segment();
			break;
		case oem_close_bracket when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.end_sub_segment();
			break;
		case VirtualKey.H when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.model.wants_action = new() { type = global_action.action_type.ripple_delete_L };
			break;
		case VirtualKey.K when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.model.wants_action = new() { type = global_action.action_type.ripple_delete_R };
			break;
		// Tab over the video pane is not handled here; plain Tab jumps to the previous transition
		// and Shift+Tab to the next.
		case VirtualKey.Tab when !hovering_video_pane_:
			if (!is_ctrl && !is_shift && !is_alt) {
				timeline_pane.model.wants_action = new() { type = global_action.action_type.prev_transition };
			}
			if (!is_ctrl && is_shift && !is_alt) {
				timeline_pane.model.wants_action = new() { type = global_action.action_type.next_transition };
			}
			break;
		case oem_period:
			if (!is_ctrl && !is_shift && !is_alt)
				timeline_pane.model.wants_action = new() { type = global_action.action_type.zoom_in };
			break;
		case oem_comma when !is_ctrl && !is_shift && !is_alt:
			timeline_pane.model.wants_action = new() { type = global_action.action_type.zoom_out };
			break;
		// Debug builds, or Ctrl+Shift in any build, copy the timer dump to the clipboard.
		case VirtualKey.T when common_util.is_debug || (is_shift && is_ctrl):
			fuck_winrt.try_copy_to_clipboard(all_timers.inst.dump());
			break;
		// Back and Delete delete regardless of modifiers.
		case VirtualKey.Back:
		case VirtualKey.Delete:
			set_timeline_action(common2.global_action.action_type.delete);
			break;
		case VirtualKey.Escape:
			set_timeline_action(common2.global_action.action_type.escape);
			break;
		case VirtualKey.F1:
			model.right_panes.First(p => p.type == pane_item_type.help).is_selected = true;
			break;
		}
	}

	async Task handle_wants_timeline_action() {
		switch (timeline_pane.model.wants_action.type) {
		case global_action.action_type.undo:
			await undo_now();
			break;
		case global_action.action_type.redo:
			await redo_now();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Ignored while the timeline is disabled, which includes the export lock.
	/// </summary>
	void set_timeline_action(global_action.action_type a) {
	   if (!timeline_pane.model.is_enabled)
		  return; 
	   timeline_pane.model.wants_action = new global_action { type = a };
	}

	/// <summary>
	/// Selects a tool by checking it; First assumes the timeline offers a tool of every type mapped
	/// above.
	/// </summary>
	void set_timeline_tool(timeline_tool_action_type type) {
	   if (!timeline_pane.model.is_enabled)
		  return; 
		timeline_pane.model.tools.First(t => t.type == type).is_checked = true;
	}

	/// <summary>
	/// Space does not toggle play while the pointer is at or below the top of the timeline.
	/// </summary>
	bool can_toggle_play() {
		if (!global_state.inst.can_use_hotkeys) 
			return false;
		if (hovering_timeline_pane_)
			return false;

		return true;
	}

	void toggle_play() {
		// An empty project never starts playing; the timeline handler detects this and resets its
		// own flag.
		if (!model.project.has_items) {
			return;
		}

		video_pane.toggle_play();
	}

	

	async Task redo_now() {
		await timeline_pane.redo();
		post_undo_handle_selection();
	}

	async Task undo_now() {
		await timeline_pane.undo();

		post_undo_handle_selection();
	}

	/// <summary>
	/// After undo or redo the properties pane is refreshed when an item is still selected, and
	/// emptied otherwise.
	/// </summary>
	void post_undo_handle_selection() {
		if (model.project.items_no_transitions().FirstOrDefault(i => i.is_selected) != null) {
			properties_ctrl.refresh();
		}
		else {
			properties_ctrl.model.items= new List<media_timeline_item>();
		}
	}

	/// <summary>
	/// Starts playback at start_ms and arms the 50 ms monitor; with end_ms 5000 and a tick reading
	/// 5030 ms the monitor stops playback, so it can run up to one tick past the end.
	/// </summary>
	void play_fragment(double start_ms, double end_ms) {
		video_pane.model.position_ms = start_ms;
		video_pane.try_start_play();
		monitor_play_fragment_end_ms_       = end_ms;
		monitor_end_play_fragment_timer_.is_enabled = true;
	}

	void monitor_end_play_fragment() {
		// If playback already stopped some other way, the monitor just switches itself off.
		if (!sound_track_player.inst.is_playing) {
			monitor_end_play_fragment_timer_.is_enabled = false;
			return;
		}

		if (sound_track_player.inst.position_ms > monitor_play_fragment_end_ms_) {
			monitor_end_play_fragment_timer_.is_enabled = false;
			video_pane.stop_play();
		}
	}


	void handle_no_selection() { // set properties items to empty list if no item is selected.
		if (model.project.items_no_transitions().All(i => !i.is_selected)) {
			properties_ctrl.model.items = new List<media_timeline_item>();
		}
	}


	/// <summary>
	/// Lazily yields every left and right column control, then the timeline.
	/// </summary>
	IEnumerable<UserControl> non_video_panes() {
		foreach (var pane in left_panes.Children.OfType<UserControl>()) {
			yield return pane;
		}

		foreach (var pane in right_panes.Children.OfType<UserControl>()) {
			yield return pane;
		}

		yield return timeline_pane;
	}

	/// <summary>
	/// Outside the video show type the editing panes, video pane and properties are disabled and
	/// dimmed to 25 percent.
	/// </summary>
	void update_ui_from_show_type() {
		timeline_pane.IsEnabled  = model.show_type == main_ui_view_model.video_pane_show_type.video;
		video_pane.IsEnabled     = model.show_type == main_ui_view_model.video_pane_show_type.video;
		properties_ctrl.IsEnabled = model.show_type == main_ui_view_model.video_pane_show_type.video;

		foreach (UserControl pane in non_video_panes()) {
			pane.IsEnabled = model.show_type == main_ui_view_model.video_pane_show_type.video;
			pane.Opacity   = model.show_type == main_ui_view_model.video_pane_show_type.video ? 1.0 : 0.25;
		}

		toolbarTray.Opacity = model.show_type == main_ui_view_model.video_pane_show_type.video ? 1.0 : 0.25;

	}

	private async void global_state_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
		// The whole editor is disabled and dimmed while a save runs and re-enabled when the save
		// completes.
		case nameof(global_state.inst.save_started):
			if (global_state.inst.save_started) {
				this.IsEnabled = false;
				this.Opacity   = 0.3;
			}

			break;
		case nameof(global_state.inst.save_complete):
			if (global_state.inst.save_complete) {
				this.IsEnabled = true;
				this.Opacity   = 1.0;
			}

			break;
		case nameof(global_state.inst.is_saving):
			model.project.update_guidelines_layers();
			break;
		case nameof(global_state.inst.has_acm_drivers):
			// When the required audio codecs are reported missing, the user is told and the app
			// exits after the message closes.
			if (!global_state.inst.has_acm_drivers) {
				await new msg_box {
					text = "Please install the ACM Codecs. We need them in order to play sound.\r\n" +
					       "You can get them here: https://www.rarewares.org/mp3-lame-dshow-acm.php\r\n" +
					       "SyreVan will now exit. Relaunch us after you've completed the installation. Thanks!"
				}.show_async();
				await global_state.inst.graceful_exit();
			}

			break;
		case nameof(global_state.inst.type):
			model.type = global_state.inst.type;
			break;
		case nameof(global_state.inst.update_text):
			model.update_text = global_state.inst.update_text;
			break;
		}

	}

	/// <summary>
	/// Runs on the settings-driven timer; it skips while playing, while the left mouse button is
	/// held, before the project is ready, and when nothing changed.
	/// </summary>
	void auto_save() {
		if (video_pane.model.is_playing || model.project == null)
			return;
		if (Window.Current!.CoreWindow.GetAsyncKeyState(VirtualKey.LeftButton) == Windows.UI.Core.CoreVirtualKeyStates.Down)
			return;
		if (!global_state.inst.is_ready)
			return;

		if (needs_auto_save_) {
			// The flag is cleared before the asynchronous save starts, so changes made during the
			// save mark the project dirty again.
			needs_auto_save_ =  false;
			save_project_to_disk_.save_async(model.project);
		}
	}

	DateTime last_gc_sync_call_;

	void check_no_movement() {
		// Windows seems to get huge memory usage when computer has sat around.
		// It may be a great thing at low loads, or a great thing at high loads,
		// but the worst thing in the world in between - too much in ram but not
		// enough that the loads are paged out.
		if (!video_pane.model.is_playing) {
			// Runs every second: a collection is started on the thread pool only when not playing,
			// the mouse has been still for 500 ms and 30 seconds have passed since the last one.
			if (global_state.inst.last_mouse_move.AddMilliseconds(500) < DateTime.Now) {
				const double GC_SYNC_CALL_PERIOD_SECS = 30;
				if (last_gc_sync_call_.AddSeconds(GC_SYNC_CALL_PERIOD_SECS) < DateTime.Now) {
					last_gc_sync_call_ = DateTime.Now;
					Task.Run(gc_util.sync_gc_collect);
				}
			}
		}
	}

	void preview_mouse_move(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e) {
		global_state.inst.last_mouse_move = DateTime.Now;
		var pos = e.get_position(timeline_pane);
		// Y is measured from the timeline's top edge, so any point at or below it counts as
		// hovering the timeline.
		hovering_timeline_pane_ = pos.Y >= 0;

		var pos2 = e.get_position(video_pane);
		var video_pane_rect    = new foundation.Rect(0, 0, video_pane.ActualWidth, video_pane.ActualHeight);
		// The video pane counts as hovered only inside its own bounds.
		hovering_video_pane_   = video_pane_rect.Contains(pos2);
	}

	async void Main_ui_ctrl_OnLoaded(object sender, RoutedEventArgs re) {
		is_loaded_ = true;

		// Keeps the display on while the editor is loaded.
		fucking_display_request_.RequestActive();

		logger.Debug($"main ctrl loaded {export_video_jpeg_cache.inst.progress}{optimized_video_jpeg_cache.inst.progress}");

		my_media_ctrl.model.PropertyChanged += my_media_Model_PropertyChanged;

		my_media_ctrl.model.previewing_video.PropertyChanged += add_media_Previewing_video_PropertyChanged;
		global_state.inst.PropertyChanged                    += global_state_PropertyChanged;
		timeline_pane.model.PropertyChanged                  += timeline_pane_Model_on_property_changed;
		video_pane.model.PropertyChanged += video_pane_Model_PropertyChanged;


		export_video_ctrl.model.PropertyChanged += export_Model_PropertyChanged;

		// Any logged exception saves the current project, unless the editor is disposed; failures
		// of that save are swallowed.
		common2.util.exception_util.on_log_exception += save_on_log_exception_ = () => {
			try {
				if (!disposed_)
					save_project_to_disk_.save(model.project);
			}
			catch {
			}
		};

		try {

			auto_save_timer_      = new timer(auto_save, "auto-save") { interval_ms = sett.inst.auto_save_ms, is_enabled = true };
			check_no_movement_timer_ = new timer(check_no_movement, "check-no-movement") { interval_ms = 1000, is_enabled = true };

			logo.Source = res_util.inst.res_image("res_ui/bmp/logo40.png", -1);

			// Keys are captured all the time and delivered to CoreWindow_KeyDown.
			capture_ = new capture_control_keyboard(this) {key_down = CoreWindow_KeyDown, capture_all_the_time = true};

			update_ui_from_show_type();

			// Registered before startup sets the tutorial, so its first step finds its control.
			tutorial_ctrl.model.PropertyChanged += tutorial_ctrl_PropertyChanged;
			register_interactive_tutorial_ctrls();

			// The default panes are selected only after startup has assigned the project.
			await startup();
			global_state.inst.after_startup = true;

			model.pane(pane_item_type.browse_media).is_selected = true;
			model.pane(pane_item_type.properties).is_selected   = true;


			{
				model.update_text = global_state.inst.update_text;
				var (link, msgTxt, btnTxt) = await server_util.offer(fingerprint.value());
				offer_buy_now.model.link       = link;
				offer_buy_now.model.offer_text = msgTxt;

				// An empty link means no offer; otherwise the offer closes after 60 * 60 = 3600
				// seconds.
				if (link != "") {
					offer_buy_now.init_offer_timer(
						close_time_sec: 60 * 60
					);

					offer_buy_now.set_visible(true);

				}

			}


			// The update download runs on the thread pool, so the UI thread is not blocked.
			await Task.Run(async () => await setup_kit_util.download_update_task());

			if (!common_util.is_debug) {
				// Release builds expect a three-part dotted version and send its parts, the update
				// flag and the first-run flag as query values; a non-empty response is shown to
				// the user.
				string[] version_parts = common_util.version_str().Split('.');
				release.assert(version_parts.Length == 3);

				var show_html_url = sett.inst.server_url + "alert.php?" +
				                    $"major={version_parts[0]}&" +
				                    $"minor={version_parts[1]}&" +
				                    $"build={version_parts[2]}&" +
				                    $"is_update={(global_state.inst.is_update ? "1" : "0")}&" +
				                    $"first_time={(global_state.inst.is_first_run ? "1" : "0")}";

				var text = await http_util.read_url(show_html_url);
				if (text != "") {
					await new msg_box { text = text }.show_async();
				}
			}

		}
		catch (Exception excp) {
			statistics.log("error during startup", excp);
		}
	}

	async Task load_preset_music() {
		loading_ctrl.model.friendly_msg = "Downloading Music and Sound Effects";
		// Waits up to 150 seconds, polling once a second; each tick adds 1/1500, so 150 ticks move
		// the bar from 0.1 to about 0.2.
		DateTime fail_time              = DateTime.Now.AddSeconds(2.5 * 60);


		while (!global_state.inst.preset_sounds_loaded && DateTime.Now < fail_time) {
			await Task.Delay(1000);
			loading_ctrl.model.percent += 1.0 / (25 * 60);
		}

		// Without the preset sounds the app cannot continue, so it exits after the message.
		if (!global_state.inst.preset_sounds_loaded) {
			await new msg_box {
				text = "SyreVan needs an Internet Connection to download its presets. " +
				       "We could not download Music and Sound Effects. " +
				       "Click OK to exit."
			}.show_async();

			Application.Current.Exit();
		}
	}

	void register_interactive_tutorial_ctrls() {
		// Clearing first keeps a reload from leaving controls registered from an earlier run.
		tutorial_ctrl_holder.inst.clear();
		tutorial_ctrl_holder.inst.top_ctrl = main_grid;

		foreach (pane_item pane in model.visible_left_panes) {
			// Toolbar buttons are registered as "toolbar." plus the pane type, and only those
			// whose container already exists.
			if (left_panes_ctrl.ContainerFromItem(pane) is FrameworkElement ctrl)
				tutorial_ctrl_holder.inst.register_ctrl_by_name(ctrl, "toolbar." + pane.type.ToString());
		}

		foreach (pane_item pane in model.visible_right_panes) {
			if (right_panes_ctrl.ContainerFromItem(pane) is FrameworkElement ctrl)
				tutorial_ctrl_holder.inst.register_ctrl_by_name(ctrl, "toolbar." + pane.type.ToString());
		}

		timeline_pane.register_interactive_tutorial_ctrls();
		video_pane.register_interactive_tutorial_ctrls();
		properties_ctrl.register_interactive_tutorial_ctrls();
		foreach (browse_effects2_ctrl ctrl in effects_ctrls_)
			ctrl.register_interactive_tutorial_ctrls();

		tutorial_ctrl_holder.inst.option_selected_func += ctrl_util.is_tutorial_ctrl_checked;
	}

	/// <summary>
	/// Loads preset sounds, assigns the starting project, which triggers the pane rewiring, and
	/// finishes loading; progress steps from 0.1 to 0.3.
	/// </summary>
	async Task startup() {
		global_ui_state.inst.edited_project = create_info_.project;
		loading_ctrl.model.percent                                 = 0.1;

		await load_preset_music();

		loading_ctrl.model.friendly_msg = "Initializing Project";

		if (!create_info_.is_new_project) {
			global_state.inst.show_tutorial = false;
			loading_ctrl.model.percent    = .2;
			model.project                 =  create_info_.project;
			// An archived project is written to disk with the archive flag off, then the flag is
			// restored in memory.
			if(model.project.is_archive) {
				model.project.is_archive = false;
				save_project_to_disk_.save(model.project);
				model.project.is_archive = true;
			}

			// A recovered project does not overwrite the remembered last project name.
			if (!global_state.inst.recovered_last_project) {
				sett.inst.last_edited_project_name = model.project.project_name + ".cinematic";
			}


			model.show_type = main_ui_view_model.video_pane_show_type.video;

			loading_ctrl.model.percent = .3;
			await finish_loading_project();
		}
		else {
			loading_ctrl.model.percent = .2;
			model.project = create_info_.project;

			sett.inst.last_edited_project_name = model.project.project_name + ".cinematic";
			// New projects are saved at once only in debug builds; otherwise they wait for the
			// first change.
			if (common_util.is_debug)
				save_project_to_disk_.save(model.project);

			if (create_info_.tutorial is not null)
				global_state.inst.start_tutorial_time = DateTime.Now;

			model.show_type            = main_ui_view_model.video_pane_show_type.video;

			loading_ctrl.model.percent = .3;
			await finish_loading_project();
		}

		toolbarTray.RequestedTheme = ElementTheme.Dark;
		model.show_type            = main_ui_view_model.video_pane_show_type.video;

		if (!common_util.is_debug) {
			// Release builds load one preset song after the editor is ready.
			await sounds.inst.load_one_preset_song();
		}

	}

	// Finishes opening the first project as change_project does for a later one.
	Task finish_loading_project() {
		// Resetting undo history stops the first undo from reaching state before this project.
		undo_project.inst.clear_undo_project(model.project);
		if (model.project.items_no_transitions().Any()) {
			select_first_item();
		}
		else {
			handle_no_selection();
		}

		loading_ctrl.set_visible(false);
		if (create_info_.tutorial != null) {
			create_info_.tutorial.download_media_async();
			tutorial_ctrl.model.hint_ctrl = hint_ctrl;
			tutorial_ctrl.model.tutorial  = create_info_.tutorial;
			tutorial_ctrl.model.project   = model.project;
		}

		// Set last; auto_save does nothing until this is true.
		global_state.inst.is_ready = true;
		return Task.CompletedTask;
	}

	/// <summary>
	/// Replaces the contents of the current project object instead of assigning a new one, so the
	/// project case of Model_on_property_changed does not run; the public overload refreshes the
	/// media pane's folders itself for that reason.
	/// </summary>
	void change_project(ui_video_project project) {
		model.project.replace_project(project);
		undo_project.inst.clear_undo_project(model.project);
		if (model.project.items_no_transitions().Any()) {
			select_first_item();
		}
		else {
			handle_no_selection();
		}
	}

	/// <summary>
	/// Shows the loading overlay, drops the running tutorial, swaps the project and attaches the
	/// new tutorial if there is one.
	/// </summary>
	public async Task change_project(startup_info info) {
		loading_ctrl.model.percent = 0.10;
		loading_ctrl.set_visible(true);


		tutorial_ctrl.model.tutorial = null;
		await Task.Delay(250);

		change_project(info.project);

		my_media_ctrl.model.project_guid   = model.project.guid;
		my_media_ctrl.model.project_folder = model.project.consolidated_project_folder;
		my_media_ctrl.model.shared_folder  = dirs.shared_projects_dir;

		if (info.tutorial != null)
			global_state.inst.start_tutorial_time = DateTime.Now;
		
		if (info.tutorial != null) 
			info.tutorial.download_media_async();

		// Cosmetic progress: the bar shows 0, 0.1, 0.2, 0.3 and 0.4 over five 500 ms steps, about
		// 2.5 seconds in all.
		for (int i = 0; i < 5; i++) {
			loading_ctrl.model.percent = (double)i / 10;
			await Task.Delay(500);
		}

		loading_ctrl.set_visible(false);
		if (info.tutorial != null) {
			tutorial_ctrl.model.hint_ctrl = hint_ctrl;
			tutorial_ctrl.model.tutorial  = info.tutorial;
			tutorial_ctrl.model.project   = model.project;
		} else {
			tutorial_ctrl.model.tutorial = null;
		}
	}

	public async Task export_project() {
		// The archive is written under the export folder with the first unused name, then selected
		// in the file browser.
		var fileToSave = common_util.get_first_unused_file(dirs.export_dir + model.project.save_file_name_no_ext() + ".cinematicArchive");
		await new load_from_json2().to_archive(model.project, fileToSave);
		await common_util.open_and_select_file(fileToSave);
	}

	async void open_click(object sender, RoutedEventArgs e) {
	}

	async void import_click(object sender, RoutedEventArgs e) {
		FileOpenPicker openPicker = new() { SuggestedStartLocation = PickerLocationId.Downloads };
		openPicker.FileTypeFilter.Add(".cinematicarchive");

		StorageFile? file = await openPicker.PickSingleFileAsync();

		if (file is not null)
		{
			// System.IO may not read the picked file, but its copy.
			var copy    = await file.CopyAsync(ApplicationData.Current.TemporaryFolder, file.Name, NameCollisionOption.ReplaceExisting);
			// A null result leaves the current project in place; a loaded one is assigned and
			// rewires every pane.
			var project = await new load_from_json2().from_archive(copy.Path);
			if (project is not null)
			{
				model.project = project;
			}

		}
	}

	async void email_click(object sender, RoutedEventArgs e) {
		try {
			// A failed mail launch is ignored.
			await Launcher.LaunchUriAsync(new Uri("mailto:support@vendor.example?subject=Hi, I'd like to ask you something"));
		}
		catch {
		}
	}

	async void my_videos_click(object sender, RoutedEventArgs e) {
		await Launcher.LaunchFolderPathAsync(dirs.my_videos_dir);
	}

	void survey_click(object sender, RoutedEventArgs e) {
	}

	/// <summary>
	/// Sends closing statistics, using "-" and 0 when there is no project, then saves the media
	/// cache.
	/// </summary>
	public async Task close() {
		var project = model.project;
		tutorial_ctrl?.on_forced_close();

		// The event logger call runs on the thread pool and is awaited before the server close
		// report.
		await Task.Run(()=> server_events_logger.inst.on_close(project?.project_name ?? "-", project?.total_ms() ?? 0));
		
		if (project != null)
			await server_util.app_close(
				global_state.inst.spent_milisecs(),
				global_state.inst.true_spent_millisecs(),
				project.project_name,
				project.total_ms(),
				project.items_of_type<ui_media_part>().Count(),
				project.items_with_transitions().Count(),
				global_state.inst.export_count, 
				global_state.inst.export_complete_count
			);
		
		await media_cache.inst.save_async();
	}

	public void Dispose() {
		// A second call does nothing; disposed_ also stops the exception hook from saving.
		if (disposed_)
			return;
		disposed_ = true;

		if (model.project != null) {
			save_project_to_disk_.save(model.project);
			// A resume reopens it, also after a switch or an import.
			sett.inst.last_edited_project_name = model.project.project_name + ".cinematic";
		}

		capture_?.Dispose();
		// The window that replaced this editor saves and pings from now on.
		foreach (var t in new[] { auto_save_timer_, check_no_movement_timer_, ping_timer_, monitor_end_play_fragment_timer_ })
			if (t != null)
				t.is_enabled = false;
	}

	void Main_grid_OnSizeChanged(object sender, SizeChangedEventArgs e) {
	}

	// Releases what Loaded takes, so a reload does not take it twice and the global handlers do not
	// keep an unloaded editor alive.
	void Main_ui_ctrl_OnUnloaded(object sender, RoutedEventArgs e) {
		// The tutorial handler removed here was added during Loaded, so a reload adds it only
		// once.
		capture_?.Dispose();
		my_media_ctrl.model.PropertyChanged                  -= my_media_Model_PropertyChanged;
		my_media_ctrl.model.previewing_video.PropertyChanged -= add_media_Previewing_video_PropertyChanged;
		global_state.inst.PropertyChanged                    -= global_state_PropertyChanged;
		timeline_pane.model.PropertyChanged                  -= timeline_pane_Model_on_property_changed;
		video_pane.model.PropertyChanged                     -= video_pane_Model_PropertyChanged;
		export_video_ctrl.model.PropertyChanged              -= export_Model_PropertyChanged;
		tutorial_ctrl.model.PropertyChanged                  -= tutorial_ctrl_PropertyChanged;
		common2.util.exception_util.on_log_exception         -= save_on_log_exception_;
		// Only the auto-save and idle timers are stopped here.
		auto_save_timer_.is_enabled         = false;
		check_no_movement_timer_.is_enabled = false;
	}

	void export_video_click(object sender, RoutedEventArgs e) {
		video_pane.export_video();
	}

	async void do_update_click(object sender, RoutedEventArgs e) {
		// The app exits only when a downloaded update kit exists and launches successfully.
		if (setup_kit_util.has_update_downloaded_locally()) {
			if (await setup_kit_util.launch_update_kit()) {
				await global_state.inst.graceful_exit();
			}
		}
	}

}
}
