namespace ELNOVO.util
{
    /// <summary>
    /// How ScreenCapture takes a screenshot: the engine's own capture, reading the screen's pixels,
    /// or rendering the cameras into a texture; each at once (Synch) or at the end of the frame.
    /// </summary>
    public enum CaptureMethod
    {
        AppCapture,
        AppCapture_Synch,
        ReadPixels_Asynch,
        ReadPixels_Synch,
        RenderToTex_Asynch,
        RenderToTex_Synch,
    }
}
