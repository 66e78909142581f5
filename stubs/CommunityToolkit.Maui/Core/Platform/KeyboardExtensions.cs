// Stand-in for CommunityToolkit.Maui.Core.Platform's KeyboardExtensions: hides the soft keyboard
// of a text input. There is no soft keyboard here, so there is nothing to hide.
using Microsoft.Maui;

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class KeyboardExtensions
    {
        public static Task<bool> HideKeyboardAsync(this ITextInput textInput, CancellationToken token = default)
        {
            return Task.FromResult(true);
        }
    }
}
