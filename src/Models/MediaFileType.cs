/*
 * Distinguishes image from video media, with fixed values 0 and 1.
 */
namespace RalriVio.Models
{
	public enum MediaFileType
	{
		Image = 0,
		Video = 1
	}
}
