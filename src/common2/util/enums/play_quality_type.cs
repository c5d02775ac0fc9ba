namespace common2.util.enums {
// In the order of the timeline's play-quality list.
public enum play_quality_type { full, half, quarter }
}
