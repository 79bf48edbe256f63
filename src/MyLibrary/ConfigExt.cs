/*
 * Looks up a connection string by name. A name with no configured entry throws
 * NullReferenceException.
 */
using System.Configuration;

namespace MyLibrary
{
    public static class ConfigExt
    {
        public static string GetConnectionString(string name)
        {
            return ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }
    }
}
