using System;
using System.Configuration;
using System.IO;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ETR.Tests
{
    /// <summary>
    /// What every test starts from: the web-service stand-ins listening where app.config points,
    /// an xdg-open that only records the document it is handed, and no lookup files left from
    /// earlier runs.
    /// </summary>
    static class TestEnvironment
    {
        public static readonly string Opened = Path.Combine(Path.GetTempPath(), "etr-tests-opened.txt");

        static TestEnvironment()
        {
            // Under Mono, the first web-service proxy made in a test domain (which has no entry
            // assembly) swaps in a web configuration system that no longer reads this assembly's
            // appSettings. Making one proxy up front and putting the original back keeps them.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object original = configSystem?.GetValue(null);
            new DPDSWebService.ServiceClass().Dispose();
            configSystem?.SetValue(null, original);

            ETR.Stubs.Services.Program.Start(new Uri(ConfigurationManager.AppSettings["DPDS_WS_Url"]).Port, new Uri(ConfigurationManager.AppSettings["DRALAVO_WS_Url"]).Port);

            string bin = Path.Combine(Path.GetTempPath(), "etr-tests-bin");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + Opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));

            foreach (string key in new[] { "VndLocDetailsFileName", "FFDetailsFileName", "CabinClassDetailsFileName" })
                File.Delete(Utilities.GetAppPath(ConfigurationManager.AppSettings[key] + ".xml"));
        }

        public static void Init() { }

        /// <summary>Program.objHost, the Host that both forms use.</summary>
        public static Host ProgramHost
        {
            get { return (Host)HostField.GetValue(null); }
            set { HostField.SetValue(null, value); }
        }

        static readonly FieldInfo HostField = typeof(frmETicket).Assembly.GetType("ETR.Program").GetField("objHost");
    }
}
