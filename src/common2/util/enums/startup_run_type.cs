namespace common2.util.enums {
// What the project picker opens with: the start, or the tutorials when one has just ended.
public enum startup_run_type { startup, tutorials }
}
