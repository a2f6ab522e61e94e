/*
 * Reports meta server connection attempts per host and support request openings.
 */
using IO.Swagger.Model;

namespace Services.Statistic
{
    public interface IMetaStatistic
    {
        void BeginConnectMeta(string host);
        void EndConnectMeta(string host, bool status);
        void OpenSupportRequest();
    }
}
