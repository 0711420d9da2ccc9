/*
 * Runs end-to-end checks against the running site over HTTP. The Site fixture clears old calendar
 * files, starts the site through start.sh with a four-row match file, waits for About.aspx to
 * answer and kills the process tree once the class's tests end. SiteTests reads pages and posts
 * WebForms forms back through Submit, which reports the path the post ended on after redirects.
 * Each SiteTests instance has its own HttpClient and so its own cookie session, so a test becomes
 * a second visitor by creating another instance. Accounts outlive the test that made them, so each
 * test uses its own user names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace fenerfikstur.Tests
{
    // Starts the site as the README says, with a fixture of its own, and stops it after the tests.
    public class Site : IDisposable
    {
        /// <summary>
        /// FindRoot walks up parent folders until one holds fenerfikstur.slnx.
        /// </summary>
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);
        private readonly Process start;

        public Site()
        {
            // Calendar files left by an earlier run are removed so that the count of two in the
            // calendar test reflects this run only.
            foreach (string file in Directory.GetFiles(Root, "c:*.ics"))
            {
                File.Delete(file);
            }
            string fixture = Path.GetTempFileName();
            // Tab-separated rows of date, home team, score and away team. One row has no
            // Fenerbahçe and one has no fixed date, which the grid and calendar tests rely on.
            File.WriteAllText(fixture, "2026-03-01 19:00\tFenerbahçe\t-\tKasımpaşa\n2026-03-08 20:00\tKonyaspor\t-\tSivasspor\n2026-03-15 21:30\tRizespor\t0-3\tFenerbahçe\nBelli değil\tFenerbahçe\t-\tGöztepe\n");
            start = Process.Start("bash", new[] { Path.Combine(Root, "start.sh"), fixture });
            // Polls for up to 120 seconds. Wait wraps the HttpRequestException from a refused
            // connection or failed status in an AggregateException. If the site never answers, the
            // constructor still returns and the tests fail on their own requests.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    new HttpClient().GetStringAsync(SiteTests.Url + "About.aspx").Wait();
                    return;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        private static string FindRoot(string dir)
        {
            return File.Exists(Path.Combine(dir, "fenerfikstur.slnx")) ? dir : FindRoot(Path.GetDirectoryName(dir));
        }

        public void Dispose()
        {
            // true kills the whole tree, so the site that bash started stops too, not only bash.
            start.Kill(true);
        }
    }

    public class SiteTests : IClassFixture<Site>
    {
        public const string Url = "http://localhost:8080/";
        /// <summary>
        /// The default handler keeps cookies, so this client carries one login session. xUnit
        /// creates a new instance for each test, so each test starts signed out.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        private string Get(string path)
        {
            return client.GetStringAsync(Url + path).Result;
        }

        // Posts the page's form back with its hidden fields and the given ones, each named by the end of its input's name.
        private string Submit(string path, params string[] fields)
        {
            string page = Get(path);
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Relies on WebForms writing hidden inputs with their attributes in exactly this
            // order. Values are HTML-decoded because the page escapes them and the server expects
            // the raw text.
            foreach (Match hidden in Regex.Matches(page, "type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                form[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
            }
            // fields holds name-suffix and value pairs. Each input whose name ends with a suffix
            // gets that value, and a suffix that matches no input is never sent. The leading $
            // keeps "$Password" from also matching ConfirmPassword. Buttons are sent with an empty
            // value so the server knows which one was clicked.
            foreach (Match input in Regex.Matches(page, "name=\"([^\"]*)\""))
            {
                for (int i = 0; i < fields.Length; i += 2)
                {
                    if (input.Groups[1].Value.EndsWith(fields[i]))
                    {
                        form[input.Groups[1].Value] = fields[i + 1];
                    }
                }
            }
            // HttpClient follows redirects, so RequestMessage is the last request, and its path
            // shows where the post landed.
            return client.PostAsync(Url + path, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode().RequestMessage.RequestUri.PathAndQuery;
        }

        private string Register(string user, string password, string returnUrl)
        {
            return Submit("Account/Register.aspx?ReturnUrl=" + WebUtility.UrlEncode(returnUrl), "$UserName", user, "$Password", password,
                "$ConfirmPassword", password, "$Email", user + "@example.com", "StepNextButtonButton", "");
        }

        private void LogIn(string user, string password)
        {
            Submit("Account/Login.aspx", "$UserName", user, "$Password", password, "$LoginButton", "");
        }

        private bool SignedIn(string user)
        {
            // Only a page that shows the signed-in name as the whole text of an element matches.
            return Get("About.aspx").Contains(">" + user + "<");
        }

        [Fact]
        public void HomePageListsOnlyFenerbahceMatchesNumberedInOrder()
        {
            // Lazily takes everything from the grid to its first closing table tag. The score
            // column gives no td cell.
            string grid = Regex.Match(Get(""), "GridView1.*?</table>", RegexOptions.Singleline).Value;

            // The Konyaspor row is dropped and weeks count Fenerbahçe matches only, in file order.
            Assert.Equal(new[] {
                "1. Hafta", "Fenerbahçe", "Kasımpaşa", "2026-03-01 19:00",
                "2. Hafta", "Rizespor", "Fenerbahçe", "2026-03-15 21:30",
                "3. Hafta", "Fenerbahçe", "Göztepe", "Belli değil" },
                Regex.Matches(grid, "<td>(.*?)</td>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)));
        }

        [Fact]
        public void HomePageWritesOneCalendarFilePerDatedMatch()
        {
            // Twenty parallel requests check that concurrent page loads still succeed.
            Assert.All(Task.WhenAll(Enumerable.Range(0, 20).Select(i => client.GetAsync(Url))).Result, answer => answer.EnsureSuccessStatusCode());

            // Only the two dated matches get files, and the undated Göztepe match gets none.
            Assert.Equal(2, Directory.GetFiles(Site.Root, "c:*.ics").Length);
            AssertCalendar(1, "2026-03-01 19:00", "Fenerbahçe Şükrü Saraçoğlu Stadyumu", "Fenerbahçe vs Kasımpaşa");
            AssertCalendar(2, "2026-03-15 21:30", "Rizespor takımının stadı ", "Rizespor vs Fenerbahçe");
        }

        private static void AssertCalendar(int week, string date, string location, string summary)
        {
            string[] lines = File.ReadAllLines(Path.Combine(Site.Root, "c:\\\\" + week + ". hafta Fenerbahçe maçı.ics"));
            DateTime match = DateTime.Parse(date);

            // The event spans a day either side of kickoff, in UTC. For 2026-03-01 19:00 on a
            // UTC+3 machine, DTSTART is 20260228T160000Z.
            Assert.Contains("DTSTART:" + match.AddDays(-1).ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"), lines);
            Assert.Contains("DTEND:" + match.AddDays(1).ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"), lines);
            // The Rizespor location keeps the trailing space after "stadı" as part of the expected
            // line.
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

        [Fact]
        public void RegisterSignsInAndReturnsToALocalReturnUrlOnly()
        {
            Assert.Equal("/About.aspx", Register("ayse", "sari123", "/About.aspx"));
            Assert.True(SignedIn("ayse"));

            // A protocol-relative "//example.com" is not followed, and the post ends on the site
            // root.
            Assert.Equal("/", Register("fatma", "lacivert1", "//example.com"));
            Assert.True(SignedIn("fatma"));
        }

        [Fact]
        public void RegisterRefusesATakenNameAndAShortPassword()
        {
            // Registering on a separate client leaves this test's session signed out, so the later
            // asserts show that the refused attempts did not sign anyone in.
            new SiteTests().Register("mehmet", "kanarya7", "/");

            Assert.StartsWith("/Account/Register.aspx", Register("mehmet", "kanarya8", "/"));
            // "k1" is shorter than the provider's minimum password length, so registration fails.
            Assert.StartsWith("/Account/Register.aspx", Register("zeynep", "k1", "/"));
            Assert.False(SignedIn("mehmet"));
            Assert.False(SignedIn("zeynep"));
        }

        [Fact]
        public void LogInNeedsTheRightPasswordAndLinksToRegister()
        {
            new SiteTests().Register("ali", "fener1907", "/");

            LogIn("ali", "fener1908");
            Assert.False(SignedIn("ali"));
            LogIn("ali", "fener1907");
            Assert.True(SignedIn("ali"));
            Assert.Contains("href=\"Register.aspx?ReturnUrl=%2fAbout.aspx\"", Get("Account/Login.aspx?ReturnUrl=%2fAbout.aspx"));
        }

        [Fact]
        public void ChangePasswordIsForMembersWithTheirCurrentPassword()
        {
            // For an anonymous client both the GET and the post are redirected to the login page,
            // and the post's final path is checked.
            Assert.StartsWith("/Account/Login.aspx?ReturnUrl=", Submit("Account/ChangePassword.aspx"));

            Register("can", "samandira1", "/");
            string[] fields = { "$CurrentPassword", "yanlis123", "$NewPassword", "kadikoy1", "$ConfirmNewPassword", "kadikoy1", "$ChangePasswordPushButton", "" };
            Submit("Account/ChangePassword.aspx", fields);
            // Only the current password changes, so the second attempt uses the right one. The
            // fresh visitor below then shows that the first attempt changed nothing and the second
            // did.
            fields[1] = "samandira1";
            Submit("Account/ChangePassword.aspx", fields);

            SiteTests visitor = new SiteTests();
            visitor.LogIn("can", "samandira1");
            Assert.False(visitor.SignedIn("can"));
            visitor.LogIn("can", "yanlis123");
            Assert.False(visitor.SignedIn("can"));
            visitor.LogIn("can", "kadikoy1");
            Assert.True(visitor.SignedIn("can"));
        }

        [Fact]
        public void LogOutFromTheFrameSignsOut()
        {
            Register("deniz", "ulker123", "/");

            // Takes the first postback target on the page, written with &#39; quotes, and posts it
            // as __EVENTTARGET, which Submit matches to the hidden field of that name.
            Submit("About.aspx", "__EVENTTARGET", Regex.Match(Get("About.aspx"), "__doPostBack\\(&#39;(.*?)&#39;").Groups[1].Value);

            Assert.False(SignedIn("deniz"));
        }
    }
}
