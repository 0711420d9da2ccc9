using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace fenerfikstur.Tests
{
    // Starts the site as the README says, with a fixture of its own, and stops it after the tests.
    public class Site : IDisposable
    {
        public const string Url = "http://localhost:8080/";
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);
        private readonly Process start;

        public Site()
        {
            foreach (string file in Directory.GetFiles(Root, "c:*.ics"))
            {
                File.Delete(file);
            }
            string fixture = Path.GetTempFileName();
            File.WriteAllText(fixture, "2026-03-01 19:00\tFenerbahçe\t-\tKasımpaşa\n"
                + "2026-03-08 20:00\tKonyaspor\t-\tSivasspor\n"
                + "2026-03-15 21:30\tRizespor\t0-3\tFenerbahçe\n");
            start = Process.Start("bash", new[] { Path.Combine(Root, "start.sh"), fixture });
            using HttpClient client = new HttpClient();
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    if (client.GetAsync(Url + "About.aspx").Result.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(1000);
            }
            Dispose();
            throw new TimeoutException("The site did not start.");
        }

        private static string FindRoot(string dir)
        {
            return File.Exists(Path.Combine(dir, "fenerfikstur.slnx")) ? dir : FindRoot(Path.GetDirectoryName(dir));
        }

        public void Dispose()
        {
            start.Kill(true);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
