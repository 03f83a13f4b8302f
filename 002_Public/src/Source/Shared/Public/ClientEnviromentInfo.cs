/*
 * Holds a client's executable version, OS version and integer login.
 */
namespace Shared.Public
{
    public class ClientEnviromentInfo
    {
        public string ExeVersion { get; set; }

        public string OsVersion { get; set; }

        public int Login { get; set; }
    }
}
