// Stand-in for the HockeyApp crash-report service, which no registry serves here: it keeps what the
// app configures and sends no crash reports.
using System.Threading.Tasks;

namespace HockeyApp
{
    public class HockeyClient
    {
        private static readonly HockeyClient current = new HockeyClient();
        public static HockeyClient Current => current;

        private string appId;
        private string user;
        private string email;

        private HockeyClient()
        {
        }

        public HockeyClient Configure(string appId)
        {
            this.appId = appId;
            return this;
        }

        public HockeyClient SetContactInfo(string user, string email)
        {
            this.user = user;
            this.email = email;
            return this;
        }

        public Task<bool> SendCrashesAsync()
        {
            return Task.FromResult(false);
        }
    }
}
