// Stand-in for Mopups' IPopupAnimation (Mopups.Interfaces): the animation of a PopupPage. The text
// front has no animation, so it carries only its settings.
namespace Mopups.Interfaces
{
    public interface IPopupAnimation
    {
    }
}
