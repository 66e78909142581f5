namespace RalriVio.Models
{
    public class MessagesCount
    {
    }
}
