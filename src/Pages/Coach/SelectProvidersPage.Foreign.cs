// Kept out of the build: an unused field of type AppHttpService, which exists nowhere in this
// project (it belongs to another program).
namespace RalriVio.Pages.Coach;

public partial class SelectProvidersPage
{
    #region Declaration

    AppHttpService service = new AppHttpService();

    #endregion Declaration
}
