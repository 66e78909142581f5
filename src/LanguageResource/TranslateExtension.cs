using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.LanguageResource
{
    /// <summary>
    /// {language:Translate Text=Key} in XAML: the app's text for Key, or Key itself when the
    /// resources have no such entry.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }
    }
}
