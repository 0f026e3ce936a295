// Stand-in for the HockeyApp crash-report service, which no registry serves here: it sends no crash
// reports.
using System.Threading.Tasks;

namespace HockeyApp
{
    public class HockeyClient
    {
        private static readonly HockeyClient current = new HockeyClient();
        public static HockeyClient Current => current;

        private HockeyClient()
        {
        }

        public HockeyClient Configure(string appId)
        {
            return this;
        }

        public HockeyClient SetContactInfo(string user, string email)
        {
            return this;
        }

        public Task<bool> SendCrashesAsync()
        {
            return Task.FromResult(false);
        }
    }
}
