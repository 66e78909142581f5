/*
 * Sets up a non-root page that shows the logo and hides the title; it holds no other state.
 */
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class SentMessageSuccessfullyPageModel : BasePageModel
    {
        public SentMessageSuccessfullyPageModel() : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
        }
    }
}
