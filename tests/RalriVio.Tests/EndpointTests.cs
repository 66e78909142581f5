using RalriVio;
using RalriVio.CoachApiCall.CoachEndpoints;
using Xunit;

namespace RalriVio.Tests
{
    public class EndpointTests
    {
        // Every API path is appended to a base address, so each base must end with '/' and no
        // path may start with one, or the last segment of the base is replaced.
        [Fact]
        public void BaseAddressesEndWithSlashAndPathsAreRelative()
        {
            foreach (var site in new[] { ConfigValues.CoachApiSite, ConfigValues.ParentApiSite, ConfigValues.SignalRServerUrl })
                Assert.EndsWith("/", site);
            Assert.False(AuthEndPointCoach.AUTH_VALIDATE_USER.StartsWith("/"));
        }
    }
}
