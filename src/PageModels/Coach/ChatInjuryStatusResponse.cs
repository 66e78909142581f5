/*
 * Carries one settable boolean, success, which stays false until code assigns it.
 */
namespace RalriVio.PageModels.Coach
{
    public class ChatInjuryStatusResponse
    {
        public bool success { get; set; }
    }
}
