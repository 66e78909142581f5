/*
 * Eight gradient directions: four toward an edge, then four toward a corner.
 */
namespace RalriVio.Controls
{
    // Enums.
    public enum GradientColorMode
    {
        ToRight,
        ToLeft,
        ToTop,
        ToBottom,
        ToTopLeft,
        ToTopRight,
        ToBottomLeft,
        ToBottomRight
    };
}
