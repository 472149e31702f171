using System.Configuration;
using System.Reflection;

namespace ETR.Tests
{
    /// <summary>
    /// Under Mono, the first web-service proxy made in a test domain (which has no entry
    /// assembly) swaps in a web configuration system that no longer reads this assembly's
    /// appSettings. Making one proxy up front and putting the original back keeps the settings.
    /// </summary>
    static class TestEnvironment
    {
        static TestEnvironment()
        {
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object original = configSystem?.GetValue(null);
            new DPDSWebService.ServiceClass().Dispose();
            configSystem?.SetValue(null, original);
        }

        public static void Init() { }
    }
}
