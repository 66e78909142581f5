using System.Threading.Tasks;
using LorvaRel.Helpers;

namespace RalriVio.Helpers
{
    /// <summary>
    /// The one hub connection of the app: it starts App.SignalR (the chat hub, see SignalRHelper),
    /// creating it first when the app has none yet.
    /// </summary>
    public class ConnectionHandler
    {
        private static ConnectionHandler instance;

        public static ConnectionHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConnectionHandler();
                }
                return instance;
            }
        }

        public async Task ConnectAsync()
        {
            if (App.SignalR == null)
            {
                App.SignalR = new SignalRHelper();
            }
            await App.SignalR.ConnectToMessageHub();
        }
    }
}
