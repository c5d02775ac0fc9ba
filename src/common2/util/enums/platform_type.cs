/*
 * Target platforms; none is first and so the default.
 */
namespace common2.util.enums {
public enum platform_type { none, facebook, instagram, tiktok, others }
}
