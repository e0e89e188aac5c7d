// Stand-in for the DisplayMetricsAndroid device helper (Android DisplayMetrics): a
// phone's figures by default (1080x1920 at 440 dpi, about a 5 inch screen); the host
// may set others (e.g. a tablet).
public static class DisplayMetricsAndroid
{
	public static int WidthPixels { get; set; } = 1080;
	public static int HeightPixels { get; set; } = 1920;
	public static float XDPI { get; set; } = 440f;
	public static float YDPI { get; set; } = 440f;

	internal static void ResetStandIn ()
	{
		WidthPixels = 1080;
		HeightPixels = 1920;
		XDPI = 440f;
		YDPI = 440f;
	}
}
