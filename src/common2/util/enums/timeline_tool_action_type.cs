/*
 * Timeline tool modes; normal is first and so the default.
 */
namespace common2.util.enums {
public enum timeline_tool_action_type { normal, blade, fit_to_timeline, disable, precise, roll, ripple, slip }
}
