/*
 * Serves as the view model for the editor's main window. It exposes fixed layout sizes, mostly
 * read from ui_sizes, and the descriptors of the left and right side panes. It also holds mutable
 * state such as the current project, pane titles and icons, export availability and update text.
 * Most setters return early when the new value equals the stored one and otherwise notify through
 * on_property_changed, which passes the property name to invoke. show_trial_text, trial_text and
 * has_update are computed through expression_value, which receives the name of the property each
 * depends on and its own name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using common2.Annotations;
using common2.binding;
using common2.util;
using common2.util.enums;
using common2.util.splitter;
using MahApps.Metro.IconPacks;
using rel_controls_ui2.ui_project.project;

namespace edit_ui.main
{
  public class main_ui_view_model : calc_binding, INotifyPropertyChanged
  {
    /// <summary>
    /// Backing field for project; the setter compares it with object.Equals, so assigning null
    /// while it is already null raises no notification.
    /// </summary>
    private ui_video_project project_;
    
    
    public double pane_icon_size => 16;
    
    public double bottom_height => 32;
    
    public double split_size => 2;

    public double icon_size => 16;
    
    public Thickness button_padding => ui_sizes.button_padding;

    public Thickness icon_padding => ui_sizes.icon_padding;
    
    public double combo_height => 24;
    
    public Thickness margin_left_right => ui_sizes.margin_left_right;
    public Thickness half_distance => ui_sizes.half_distance;
    public Thickness half_distance_left => ui_sizes.half_distance_left;
    public Thickness half_distance_right => ui_sizes.half_distance_right;
    
    public Thickness margin_left => ui_sizes.margin_left;
    public Thickness margin_right => ui_sizes.margin_right;

    public Thickness double_margin_left => ui_sizes.double_margin_left;
    public Thickness double_margin_right => ui_sizes.double_margin_right;

    public double effect_icon_size => 10;
    public double effect_button_size => 14;

    public Thickness margin_top_down => ui_sizes.margin_top_down;

    /// <summary>
    /// Starts at the enum default, video, until a caller sets dialog_over_video.
    /// </summary>
    private video_pane_show_type show_type_;
    public video_pane_show_type show_type
    {
      get => show_type_;
      set
      {
        if(value == show_type_) return;
        show_type_ = value;
        on_property_changed();
      }
    }
    
    public ui_video_project project
    {
      get => project_;
      set
      {
        // The static Equals handles a null on either side, so no null check is needed before
        // comparing.
        if(Equals(value, project_)) return;
        project_ = value;
        on_property_changed();
      }
    }

    /// <summary>
    /// Re-read from common_util.version_str() on every access rather than cached.
    /// </summary>
    public string version => common_util.version_str();
    
    
    /// <summary>
    /// Starts as an empty string, so assigning "" before any other title raises no change
    /// notification.
    /// </summary>
    private string right_pane_title_ = "";

    /// <summary>
    /// Built once per view model as a fixed array of six descriptors; the last one sets simple_icon
    /// instead of icon, so it has its own icon kind.
    /// </summary>
    public IReadOnlyList<pane_item> left_panes { get; } = new[]
    {
      new pane_item { icon = PackIconMaterialKind.Image, title = "My Media", 
        tooltip = "Show/Hide - My Media Pane", type = pane_item_type.browse_media},
      new pane_item { icon = PackIconMaterialKind.FormatTextbox, title = "Texts",
        tooltip = "Show/Hide - Texts Pane", type = pane_item_type.text},
      new pane_item { icon = PackIconMaterialKind.Star, title = "Shapes (BETA)",
        tooltip = "Show/Hide - Shapes Pane", type = pane_item_type.shape},
      new pane_item { icon = PackIconMaterialKind.Blur, title = "Masks (BETA)",
        tooltip = "Show/Hide - Masks Pane", type = pane_item_type.mask},
      new pane_item { icon = PackIconMaterialKind.MusicBox, title = "Preset Music", 
        tooltip = "Show/Hide - Preset Music Pane", type = pane_item_type.music},
      new pane_item { simple_icon = PackIconSimpleIconsKind.AdobeStock, 
        title = "Stock Videos/Photos - www.pexels.com", 
        tooltip = "Show/Hide Stock Videos/Photos", type = pane_item_type.pexels},
    };

    public IReadOnlyList<pane_item> right_panes { get; } = new[]
    {
      new pane_item { icon = PackIconMaterialKind.Tune, title = "Properties", 
        tooltip = "Properties", type = pane_item_type.properties},
      new pane_item { icon = PackIconMaterialKind.TagText, title = "About Us", 
        tooltip = "About Us", type = pane_item_type.settings},
      new pane_item { icon = PackIconMaterialKind.HelpNetwork, title = "Help", 
        tooltip = "Help", type = pane_item_type.help},
      new pane_item { icon = PackIconMaterialKind.Export, title = "Export", 
        tooltip = "Export video to .mp4", type = pane_item_type.download_video},
    };

    /// <summary>
    /// Returns a fresh list copy on each read, holding all six left panes in declaration order.
    /// </summary>
    public IReadOnlyList<pane_item> visible_left_panes => left_panes.ToList();

    /// <summary>
    /// Only the first three right panes are listed, so Export is left out of this list while
    /// pane(pane_item_type.download_video) can still find it in right_panes.
    /// </summary>
    public IReadOnlyList<pane_item> visible_right_panes => right_panes.Take(3).ToList();
    
    /// <summary>
    /// Yields the left panes before the right ones, which fixes the order pane() searches in.
    /// </summary>
    public IEnumerable<pane_item> all_panes
    {
      get
      {
        foreach (var p in left_panes) yield return p;
        foreach (var p in right_panes) yield return p;
      }
    }

    public pane_item pane(pane_item_type type)
    {
      // First throws InvalidOperationException when no descriptor has the given type; if two
      // shared a type, the left-side one would be returned.
      return all_panes.First(p => p.type == type);
    }

    public string right_pane_title
    {
      get => right_pane_title_;
      set
      {
        if(value == right_pane_title_) return;
        right_pane_title_ = value;
        on_property_changed();
      }
    }

    private string left_pane_title_ = "";
    public string left_pane_title
    {
      get => left_pane_title_;
      set
      {
        if(value == left_pane_title_) return;
        left_pane_title_ = value;
        on_property_changed();
      }
    }

    private MahApps.Metro.IconPacks.PackIconMaterialKind right_pane_icon_;

    public MahApps.Metro.IconPacks.PackIconMaterialKind right_pane_icon
    {
      get => right_pane_icon_;
      set
      {
        if(value == right_pane_icon_) return;
        right_pane_icon_ = value;
        on_property_changed();
      }
    }

    private PackIconMaterialKind left_pane_icon_;
    public MahApps.Metro.IconPacks.PackIconMaterialKind left_pane_icon
    {
      get => left_pane_icon_;
      set
      {
        if(value == left_pane_icon_) return;
        left_pane_icon_ = value;
        on_property_changed();
      }
    }
    
    
    public double tools_height => 32;

    
    private startup_run_type rerun_main_ctrl_;
    public startup_run_type rerun_main_ctrl
    {
      get => rerun_main_ctrl_;
      set
      {
        // Unlike the other setters there is no equality check, so assigning the same value again
        // still raises a notification.
        rerun_main_ctrl_ = value;
        on_property_changed();
      }
    }

    /// <summary>
    /// Starts as true, so exporting counts as available until something sets it to false.
    /// </summary>
    private bool can_export_now_ = true;
    public bool can_export_now
    {
      get => can_export_now_;
      set
      {
        if(value == can_export_now_) return;
        can_export_now_ = value;
        on_property_changed();
      }
    }

    private string update_text_ = "";
    public string update_text
    {
      get => update_text_;
      set
      {
        if(value == update_text_) return;
        update_text_ = value;
        on_property_changed();
      }
    }

    private PackIconSimpleIconsKind left_pane_simple_icon_;

    public MahApps.Metro.IconPacks.PackIconSimpleIconsKind left_pane_simple_icon
    {
      get => left_pane_simple_icon_;
      set
      {
        if(value == left_pane_simple_icon_) return;
        left_pane_simple_icon_ = value;
        on_property_changed();
      }
    }

    /// <summary>
    /// Starts at -1, which matches neither 0 nor 4, so show_trial_text is false and trial_text is
    /// "FREEMIUM" until type is set; only this assembly can set it.
    /// </summary>
    private int type_ = -1;
    public int type {
      get => type_;
      internal set
      {
        if(value == type_) return;
        type_ = value;
        on_property_changed();
      }
    }

    /// <summary>
    /// True only for type 0 or 4; for example type 4 gives true while type 1 gives false.
    /// </summary>
    public bool show_trial_text => expression_value(type == 0 || type == 4, "type", "show_trial_text");
    
    /// <summary>
    /// Any type other than 0 gives "FREEMIUM", so type 4 shows a trial notice whose text reads
    /// "FREEMIUM".
    /// </summary>
    public string trial_text => expression_value(type == 0 ? "TRIAL" : "FREEMIUM", "type", "trial_text");

    /// <summary>
    /// Compares against the empty string, so a null update_text would also count as an update.
    /// </summary>
    public bool has_update => expression_value(update_text != "", "update_text", "has_update");

    public event PropertyChangedEventHandler PropertyChanged
    {
      // Subscriptions are stored in _propertyChanged rather than in a field declared in this
      // class.
      add => _propertyChanged += value;
      remove => _propertyChanged -= value;
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void on_property_changed([CallerMemberName] string property_name = null)
    {
      // CallerMemberName supplies the calling member's name, so a call from the show_type setter
      // passes "show_type" without spelling it out.
      invoke(property_name);
    }

    /// <summary>
    /// Selects how the video pane is shown: the plain video, or a dialog drawn over the video.
    /// </summary>
    public enum video_pane_show_type
    {
      video,
      dialog_over_video
    }
  }
}
