/*
 * Kinds of pane items; none is first and so the default.
 */
namespace common2.util.enums {
public enum pane_item_type { none, browse_media, text, shape, mask, music, pexels, properties, settings, help, download_video }
}
