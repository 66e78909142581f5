// Stand-in for Plugin.Firebase.Bundled's Android start (Plugin.Firebase.Bundled.Platforms.Android):
// starts the Firebase parts that the settings turn on. The stand-ins need no start, so this does
// nothing. The activity is the Android activity (an object here, so that this project
// needs no Android stand-in).
using Plugin.Firebase.Bundled.Shared;

namespace Plugin.Firebase.Bundled.Platforms.Android
{
    public static class CrossFirebase
    {
        public static void Initialize(object activity, CrossFirebaseSettings settings, object firebaseOptions = null, string name = null)
        {
        }
    }
}
