/*
 * Carries one settable integer, TotalCount, which stays zero until code assigns it.
 */
namespace RalriVio.PageModels.Coach
{
    public class GetChatListCountResponse
    {
        public int TotalCount { get; set; }
    }
}
