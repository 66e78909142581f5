/*
 * Kind of media chosen; None is 3, so the default value 0 is TakenPicture.
 */
namespace RalriVio.Enums
{
    public enum MediaSelected
    {
        TakenPicture,SelectedPicture,SelectedVideo,None,SelectedFile
    }
}
