namespace video.video_jpeg {
// Stand-in for the renderer's cache of export frames: there are no frames to load.
public class export_video_jpeg_cache {
	public static export_video_jpeg_cache inst { get; } = new();

	public double progress => 1;
}
}
