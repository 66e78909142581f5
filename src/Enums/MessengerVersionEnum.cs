/*
 * Numbered from 1, so the default value 0 matches no member.
 */
namespace RalriVio.Enums
{
    public enum MessengerVersionEnum
    {
       OldMessengerUI=1,NewMessengerUI=2
    }
}
