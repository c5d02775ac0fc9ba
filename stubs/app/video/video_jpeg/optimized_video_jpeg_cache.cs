namespace video.video_jpeg {
// Stand-in for the renderer's cache of preview frames: there are no frames to load.
public class optimized_video_jpeg_cache {
	public static optimized_video_jpeg_cache inst { get; } = new();

	public bool is_loaded => true;
	public double progress => 1;
}
}
