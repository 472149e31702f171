using System;
using System.IO;

namespace ETR.Tests
{
    /// <summary>A sample booking of the terminal stand-in, changed for one test and written to a temporary file.</summary>
    static class Bookings
    {
        public static string Variant(string sample, Func<string, string> change)
        {
            string path = Path.Combine(Path.GetTempPath(), "etr-tests-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, change(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sample))));
            return path;
        }
    }
}
