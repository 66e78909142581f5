/*
 * Sign-in methods: traditional, Facebook, Google and Apple; Traditional is 0, the default.
 */
namespace RalriVio.Enums
{
    public enum LoginType
    {
        Traditional,Facebook,Google,Apple
    }
}
