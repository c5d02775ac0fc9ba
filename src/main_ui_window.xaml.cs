/*
 * Hosts the application's startup sequence and then the main editor on one page. Construction may
 * size the launch view to the full screen. Loading checks system requirements, shows the welcome
 * or email-validation screens, then either preloads a project or shows the startup pane before
 * adding a main_ui_ctrl. Each screen is added to `grid` as an overlay and removed once its flag is
 * set, so the editor ends up as the lasting child. Rerun requests from the editor's model reopen
 * the startup pane, Unloaded detaches the global handlers, and close and Dispose pass through to
 * the hosted editor.
 */
using Windows.Foundation;
using Windows.UI.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;
using Windows.Graphics.Display;
using Windows.UI.Text.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;
using startup;
using Windows.UI.Xaml;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.Storage.Pickers;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using common2;
using common2.msg_box;
using common2.settings;
using common2.stats;
using common2.util;
using common2.util.enums;
using common2.util.server_events;
using rel_controls_ui2.util;
using startup.projects_pane;
using video.video_jpeg;

namespace edit_ui.main
{
    public partial class main_ui_window : Page, IDisposable
    {
        private main_ui_ctrl main_;
        /// <summary>
        /// Created only on first run; while null, no size handler is attached in OnNavigatedTo or
        /// detached in Unloaded.
        /// </summary>
        private try_resize_main_window try_resize_;
        /// <summary>
        /// Kept so that Unloaded can remove the same delegate that OnLoaded attached to the
        /// CoreWindow.
        /// </summary>
        private TypedEventHandler<CoreWindow, WindowActivatedEventArgs> on_activated_;

        public main_ui_window()
        {
            force_maximize();
            InitializeComponent();

            if (global_state.inst.is_first_run)
            {
                try_resize_ = new try_resize_main_window(this);
            }


            ApplicationView.GetForCurrentView().Title = "Cinematic Studio " + common_util.version_str();
            // Makes the `draggable_title` element act as the window's title bar, so dragging it
            // moves the window.
            Window.Current.SetTitleBar(draggable_title);
        }

        void global_state_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (try_resize_ != null)
            {
                Window.Current.SizeChanged += try_resize_.OnWindowSizeChanged;
            }
        }

        void force_maximize()
        {
            // Debug builds keep the default launch size.
            if (common_util.is_debug)
            {
                return;
            }
            var display_info = DisplayInformation.GetForCurrentView();
            var screen_size = new Size(display_info.ScreenWidthInRawPixels, display_info.ScreenHeightInRawPixels);
            // An invalid resolution scale falls back to a 1:1 ratio, so raw pixels are used
            // unchanged.
            var raw_pixels_per_view_pixel = display_info.ResolutionScale == ResolutionScale.Invalid ? 1 : display_info.RawPixelsPerViewPixel;
            // Converts raw screen pixels to view pixels; for example, a 3840x2160 screen at 1.5
            // raw pixels per view pixel gives a launch size of 2560x1440.
            var view_size = new Size(
                screen_size.Width / raw_pixels_per_view_pixel,
                screen_size.Height / raw_pixels_per_view_pixel);
            ApplicationView.PreferredLaunchViewSize = view_size;
            ApplicationView.PreferredLaunchWindowingMode = ApplicationViewWindowingMode.PreferredLaunchViewSize;
        }

        private async void Main_ui_window_OnLoaded(object sender, RoutedEventArgs re)
        {
            // If requirements are not met, the dialog stays on `grid` until a button is pressed;
            // declining tracks the event and exits without ever building the editor.
            if (!common_util.meets_system_requirements())
            {
                var msr = new not_enough_system_requirements_ctrl();
                grid.Children.Add(msr);
                await fuck_winrt.wait_until_true(() => msr.pressed_button);
                grid.Children.Remove(msr);
                if (!msr.wants_continue)
                {
                    track_event.main_window("no-requirements");
                    await global_state.inst.graceful_exit();
                    return;
                }
            }
            logger.Debug("main window , video cache loaded " + optimized_video_jpeg_cache.inst.is_loaded);
            track_event.main_window("startup-start");

            // Any activation state other than Deactivated counts as foreground, so both pointer
            // and code activation set `is_in_foreground` to true.
            Window.Current.CoreWindow.Activated += on_activated_ = (s, a) =>
            {
                bool is_in_foreground = a.WindowActivationState != CoreWindowActivationState.Deactivated;
                logger.Debug("main window active=" + is_in_foreground);
                global_state.inst.is_in_foreground = is_in_foreground;
            };


            // The startup flow must finish before the editor is built, because the editor is
            // constructed from the startup info it returns.
            var startup_info = await startup();
            await create_main_ctrl(startup_info);
        }

        async Task create_main_ctrl(startup.startup_info create_info)
        {
            // If the editor cannot be constructed or added, the failure is reported, a message box
            // is awaited, and the app exits instead of showing an empty page.
            try
            {
                track_event.main_window("show");

                main_ = new main_ui_ctrl(create_info);
                grid.Children.Add(main_);


                // Subscribes only after the editor has been added, so rerun requests can only
                // arrive once `main_` is set.
                main_.model.PropertyChanged += main_Model_PropertyChanged;
                global_state.inst.PropertyChanged += global_state_PropertyChanged;
            }
            catch (Exception e)
            {
                statistics.fatal("can't start main_ui_ctrl", e);
                await new msg_box
                {
                    text = "A critical error occurred. We believe your Windows Media Player is corrupt.\r\nTo check that: in File Explorer, right click an .mp4 file, select 'Open With', then 'Windows Media Player'. If it doesn't work, here's how you can fix it: https://thegeekpage.com/windows-media-player-not-working/ "
                }.show_async();
                await global_state.inst.graceful_exit();
            }
        }


        async void main_Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to changes of `rerun_main_ctrl`; the editor is hidden while the startup
            // pane covers it and shown again before it switches to the newly chosen project.
            if (e.PropertyName == nameof(main_ui_view_model.rerun_main_ctrl))
            {
                var run_type = main_.model.rerun_main_ctrl;
                main_.set_visible(false);
                var new_project = await open_startup_pane(run_type);
                main_.set_visible(true);
                await main_.change_project(new_project);
            }
        }

        async Task<startup.startup_info> open_startup_pane(startup_run_type type)
        {
            // The pane stays on `grid` until its `go_next` flag is set; its model's startup info
            // is then returned to the caller.
            var w = new startup_pane_ctrl(type);
            grid.Children.Add(w);
            await fuck_winrt.wait_until_true(() => w.go_next);
            grid.Children.Remove(w);
            track_event.main_window("startup-close");
            return w.model.startup;
        }
        async Task<startup_info> startup()
        {
            startup_info startup_info;
            string email;
            string finger;

            // On first run the welcome screen collects an email, which is stored in settings along
            // with a name derived from it.
            if (global_state.inst.is_first_run)
            {
                track_event.main_window("welcome-first");
                var welcome = new welcome_screen_ctrl();
                grid.Children.Add(welcome);
                await fuck_winrt.wait_until_true(() => welcome.go_next);
                grid.Children.Remove(welcome);
                email = welcome.email;
                finger = fingerprint.value();
                track_event.main_window("welcome-first-ok");
                // The subscription runs in the background without being awaited, so the welcome
                // flow continues while it completes.
                Task.Run(async () => { await server_util.subscribe(finger, email, server_util.email_to_name(email), true); });
                sett.inst.user_email = email;
                sett.inst.user_name = server_util.email_to_name(email);
            }
            else if (!sett.inst.email_validated)
            {
                track_event.main_window("validate-email");
                // The stored email is escaped for the query string; a null email is sent as an
                // empty value.
                var to_read = $"{sett.inst.server_url}is_valid.php?email={Uri.EscapeDataString(sett.inst.user_email ?? "")}";
                // A server reply that starts with "1" marks the email as validated; any other
                // reply shows the welcome screen in validate-existing-email mode.
                if (!(await http_util.read_url(to_read, http_util.priority.background)).StartsWith("1"))
                {
                    var welcome = new welcome_screen_ctrl();
                    welcome.model.mode = welcome_screen_view_model.mode_type.validate_existing_email; 
                    grid.Children.Add(welcome);
                    await fuck_winrt.wait_until_true(() => welcome.go_next);
                    grid.Children.Remove(welcome);
                    track_event.main_window("validate-email-ok");
                }
                else
                {
                    sett.inst.email_validated = true;
                }
            }
            startup_info = new startup_info();

            // When a project can be preloaded, the startup pane is skipped entirely.
            if (await startup_info.try_preload())
            {
                return startup_info;
            }

            return await open_startup_pane(startup_run_type.startup);
        }

        // Global handlers would keep a replaced window, and its editor, alive.
        void Main_ui_window_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Window.Current.CoreWindow.Activated -= on_activated_;
            global_state.inst.PropertyChanged -= global_state_PropertyChanged;
            if (try_resize_ != null)
            {
                Window.Current.SizeChanged -= try_resize_.OnWindowSizeChanged;
            }
        }

        public async Task close()
        {
            common2.global_state.inst.can_use_hotkeys = false;
            // The editor is looked up among the grid's children; if there is none, only a close
            // event is logged on a background thread.
            var main_ctrl = grid.Children.OfType<main_ui_ctrl>().FirstOrDefault();
            if (main_ctrl != null)
            {
                await main_ctrl.close();
                return;
            }
            
            await Task.Run(() => { server_events_logger.inst.on_close("-", 0); });
        }

        bool disposed_ = false;
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (disposed_)
            {
               return;
            }
            disposed_ = true;
            // Only the hosted editor is disposed; the page's other handlers are removed in
            // Unloaded.
            var main_ctrl = grid.Children.OfType<main_ui_ctrl>().FirstOrDefault();
            if (main_ctrl != null)
            {
                main_ctrl.Dispose();
            }
        }
    }
}
