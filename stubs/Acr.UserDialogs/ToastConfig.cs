// Stand-in for Acr.UserDialogs' ToastConfig: the text of a toast (see UserDialogs.Toast).
namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
