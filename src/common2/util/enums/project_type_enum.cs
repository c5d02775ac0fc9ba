/*
 * Project kinds; others is first and so the default.
 */
namespace common2.util.enums {
public enum project_type_enum { others, screen_recording }
}
