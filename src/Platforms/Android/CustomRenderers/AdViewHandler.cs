/*
 * Declares an Android handler class that holds no members or behaviour.
 */
namespace RalriVio.Platforms.Android.CustomRenderers;
public class AdViewHandler
{
}
