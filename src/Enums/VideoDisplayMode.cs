namespace RalriVio.Enums
{
    /// <summary>
    /// Provides options for determining how a video view should behave with respect to aspect ratio and available screen area.
    /// </summary>
    public enum VideoDisplayMode
    {
        /// <summary>
        /// Specifies that the size of the remote video view hides video buffer.
        /// </summary>
        Hidden = 1,
        /// <summary>
        /// Specifies that the size of the remote video view normally fits video buffer.
        /// </summary>
        Fit,
        /// <summary>
        /// Specifies that the size of the remote video view aspect fills video buffer keep aspect ratio.
        /// </summary>
        Adaptive,
        /// <summary>
        /// Specifies that the size of the remote video view fills video buffer.
        /// </summary>
        Fill
    };
}
