// Stand-in for Mopups' MoveAnimationOptions: where a popup comes in from or goes out to.
namespace Mopups.Animations
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}
