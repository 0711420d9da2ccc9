using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace fenerfikstur.Tests
{
    [Collection("site")]
    public class FixtureTests
    {
        private readonly HttpClient client = new HttpClient();

        private string Get(string path)
        {
            return client.GetStringAsync(Site.Url + path).Result;
        }

        [Fact]
        public void HomePageListsOnlyFenerbahceMatchesNumberedInOrder()
        {
            string grid = Regex.Match(Get(""), "GridView1.*?</table>", RegexOptions.Singleline).Value;
            string[] cells = Regex.Matches(grid, "<td>(.*?)</td>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();

            Assert.Equal(new[] {
                "1. Hafta", "Fenerbahçe", "Kasımpaşa", "2026-03-01 19:00",
                "2. Hafta", "Rizespor", "Fenerbahçe", "2026-03-15 21:30" }, cells);
        }

        [Fact]
        public void HomePageWritesOneCalendarFilePerMatch()
        {
            Get("");

            Assert.Equal(2, Directory.GetFiles(Site.Root, "c:*.ics").Length);
            AssertCalendar(1, "2026-03-01 19:00", "Fenerbahçe Şükrü Saraçoğlu Stadyumu", "Fenerbahçe vs Kasımpaşa");
            AssertCalendar(2, "2026-03-15 21:30", "Rizespor takımının stadı ", "Rizespor vs Fenerbahçe");
        }

        private static void AssertCalendar(int week, string date, string location, string summary)
        {
            string[] lines = File.ReadAllLines(Path.Combine(Site.Root, "c:\\\\" + week + ". hafta Fenerbahçe maçı.ics"));
            DateTime match = DateTime.Parse(date);

            Assert.Contains("DTSTART:" + match.AddDays(-1).ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"), lines);
            Assert.Contains("DTEND:" + match.AddDays(1).ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"), lines);
            Assert.Contains("LOCATION:" + location, lines);
            Assert.Contains("SUMMARY:" + summary, lines);
        }

        [Fact]
        public void AboutPageOpensInTheFrame()
        {
            string page = Get("About.aspx");

            Assert.Contains("fikstürü", page);
            Assert.Contains("id=\"ctl00_HeadHomeLink\"", page);
            Assert.Contains("Account/Login.aspx", page);
        }
    }
}
