// Stand-in for the Android Firebase binding's FirebaseApp (namespace Firebase): starts the Firebase
// SDK for an Android context. The stand-ins need no start, so this does nothing. The context is the
// Android context (an object here, so that this project needs no Android stand-in).
namespace Firebase
{
    public class FirebaseApp
    {
        public static void InitializeApp(object context)
        {
        }
    }
}
