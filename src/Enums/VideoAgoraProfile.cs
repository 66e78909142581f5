/*
 * Eight landscape resolutions, then the same eight in portrait, so each portrait value is its
 * landscape value plus 8: Landscape720P is 5 and Portrait720P is 13.
 */
namespace RalriVio.Enums
{
    /// <summary>
    /// Video Profile.
    /// </summary>
    public enum VideoAgoraProfile
    {
        Landscape120P,
        Landscape144P,
        Landscape240P,
        Landscape360P,
        Landscape480P,
        Landscape720P,
        Landscape1080P,
        Landscape4K,
        Portrait120P,
        Portrait144P,
        Portrait240P,
        Portrait360P,
        Portrait480P,
        Portrait720P,
        Portrait1080P,
        Portrait4K
    };
}
