/*
 * Builds the fixture table shown on the home page from a remote fixtures page. getContent
 * downloads the HTML and parses it with HtmlAgilityPack, keeping rows whose cells mention the
 * team. From each row it reads the match day, home team and away team by position into a
 * MatchInfo, then adds a row to a DataTable bound to GridView1. When the match day parses as a
 * date, AttachementBody writes an iCalendar file for that match to disk. icsMailGonder reuses
 * AttachementBody to build the same file and email it as an attachment.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlAgilityPack;
using System.Data;
using System.Net.Mail;
using System.Net;
using System.IO;

namespace fenerfikstur
{
    public partial class _Default : Page
    {

        /// <summary>
        /// The whole download and rebuild runs on every request, postbacks included, with nothing
        /// cached between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           getContent();
        }

        public void getContent()
        {
            Uri SiteUri = new Uri("http://www.fenerbahce.org/futbola/fiksturdetay.asp");
            WebClient wClient = new WebClient();
            // DownloadString blocks the request until the remote page arrives, and network errors
            // propagate out of Page_Load.
            string strPageContent = wClient.DownloadString(SiteUri);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(strPageContent);

            // Each matched cell is a candidate; only those whose own text and whole row text both
            // contain the marker become table rows.
            HtmlNodeCollection upcomingMatchCollections = doc.DocumentNode.SelectNodes("//td[@class='f1']");
            DataTable dt = new DataTable();
            DataColumn matchColumn = new DataColumn(string.Empty);

            matchColumn.ColumnName = "Hafta";
            dt.Columns.Add(matchColumn);
            matchColumn = new DataColumn(string.Empty);
            matchColumn.ColumnName = "Takım1";
            dt.Columns.Add(matchColumn);
            matchColumn = new DataColumn(string.Empty);
            matchColumn.ColumnName = "Takım2";
            dt.Columns.Add(matchColumn);
            matchColumn = new DataColumn(string.Empty);
            matchColumn.ColumnName = "Maç Tarihi";
            dt.Columns.Add(matchColumn);

            // Counts accepted rows; it drives both the week label and the .ics file name, so weeks
            // are numbered by their order on the page, not by any value read from it.
            int match =0;
            for (int i = 0; i < upcomingMatchCollections.Count; i++)
            {
                MatchInfo matchInfo = new MatchInfo();

                if (upcomingMatchCollections[i].InnerText.Contains("Fener") && upcomingMatchCollections[i].ParentNode.InnerText.Contains("Fener"))
                {
                    // Splitting the row text on CRLF gives roughly one piece per cell; blank
                    // pieces from whitespace between cells are dropped below.
                    string[] values = System.Text.RegularExpressions.Regex.Split(upcomingMatchCollections[i].ParentNode.InnerText.Trim(), "\r\n");
                   
                    match =match+1;
                    string joinedValues = string.Empty;
                    for (int j = 0; j < values.Length; j++)
                    {
                            values[j] = values[j].Trim();
                            if ( values[j] != "")
                            {
                                // Joining non-empty pieces with '#' and splitting again leaves one
                                // trailing empty element, e.g. pieces A..E give "A#B#C#D#E#" and
                                // six elements.
                                joinedValues = joinedValues + values[j] + "#";
                                
                            }
                    }
                    string[] cellValues = joinedValues.Split('#');
                            for (int k = 0; k < cellValues.Length;k++ )
                            {
                                // Each pass assigns the same values from fixed positions: 0 is the
                                // match day, 1 the home team and 3 the away team, with 2 skipped.
                                // A row with fewer than four non-empty pieces throws
                                // IndexOutOfRangeException.
                                matchInfo.MatchDay = cellValues[0].Trim();
                                matchInfo.HomeTeam = cellValues[1].Trim();
                                matchInfo.AwayTeam = cellValues[3].Trim();
                            }
                DataRow dr = dt.NewRow();
                // The label comes from the running counter, so the third accepted row gets "3.
                // Hafta".
                dr[0] =match+ ". Hafta";
                dr[1] = matchInfo.HomeTeam;
                dr[2] = matchInfo.AwayTeam;
                dr[3] = matchInfo.MatchDay;
                dt.Rows.Add(dr);
               
                DateTime matchTime;
                // Only text that parses under the server's current culture gets a calendar file;
                // unparsable match days still appear in the grid.
                if (DateTime.TryParse(matchInfo.MatchDay, out matchTime))
                {
                string subject = matchInfo.HomeTeam + " vs " + matchInfo.AwayTeam;
                try
                {
                // The event runs from one day before to one day after the parsed time. File errors
                // are swallowed so that a failed write does not stop the table from being built.
                AttachementBody(matchTime.AddDays(-1), matchTime.AddDays(1), match + ". hafta Fenerbahçe maçı.ics","c:\\", subject,matchInfo.HomeTeam,matchInfo.AwayTeam);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                }
                
                }
            }
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }

        /// <summary>
        /// Writes a one-event iCalendar file. The location is a fixed stadium name when the home
        /// team equals a fixed club string, and otherwise it is text built from the home team name.
        /// </summary>
        private void AttachementBody(DateTime startTime,DateTime endTime,string fileName,string dirPath,string subjectName,string homeT,string awayT)
        {
            string location=string.Empty;
            if (homeT == "Fenerbahçe")
            {
                location = "Fenerbahçe Şükrü Saraçoğlu Stadyumu";
            }
            else
            {
                location = homeT+" takımının stadı ";
            }
                     
             
        
                string description = "";
                string[] rows = {"BEGIN:VCALENDAR",
                           "PRODID:-//Flo Inc.//FloSoft//EN",
                           "BEGIN:VEVENT",
                           "DTSTART:" + startTime.ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"),
                           "DTEND:" + endTime.ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z"),
                           "LOCATION:" + location,
                           "DESCRIPTION;ENCODING=QUOTED-PRINTABLE:" + description,
                           "SUMMARY:" + subjectName,
                           "PRIORITY:3",
                           "END:VEVENT",
                           "END:VCALENDAR"
                        };

                // Creates the directory if it is missing; WriteAllLines then replaces any existing
                // file of that name, so each load rewrites that week's file.
                DirectoryInfo di = new DirectoryInfo(dirPath);
                if (!di.Exists)
                {
                    di.Create();
                }
                File.WriteAllLines(dirPath + "\\" + fileName, rows);
        }
        /// <summary>
        /// Sends the match's .ics file by SMTP on port 587 with SSL enabled, using explicit
        /// credentials instead of the default ones.
        /// </summary>
        private void icsMailGonder(string subjectName, string bodyContent, DateTime startTime, DateTime endTime, string fileName, string dirPath, string homeT, string awayT)
        {
           
            MailMessage eMail = new MailMessage("xxxxx@gmail.com", "xxxxx@hotmail.com");
            
            SmtpClient SmtpServer = new SmtpClient();
            SmtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
            SmtpServer.UseDefaultCredentials = false;
            SmtpServer.Host = "smtp.gmail.com";
            eMail.Subject = subjectName;
            eMail.Body = bodyContent;

            SmtpServer.Port = 587;          
            SmtpServer.EnableSsl =  true;          
            SmtpServer.Credentials = new System.Net.NetworkCredential("xxxx@gmail.com", "*********");

            AttachementBody(startTime, endTime, fileName, dirPath, subjectName, homeT, awayT);
            // The attachment is read from the path AttachementBody just wrote, so that call must
            // come first.
            Attachment file = new Attachment(dirPath+"\\"+fileName);            
            eMail.Attachments.Add(file);
            
            SmtpServer.Send(eMail);
        }

    }
}
