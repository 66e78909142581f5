// Stand-in for Mopups' ScaleAnimation (Mopups.Animations): a popup that scales and moves in and
// out. Looks only, so it just holds the settings that the XAML gives.
using Mopups.Interfaces;

namespace Mopups.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        /// <summary>Milliseconds of the coming in.</summary>
        public uint DurationIn { get; set; }

        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }
    }
}
