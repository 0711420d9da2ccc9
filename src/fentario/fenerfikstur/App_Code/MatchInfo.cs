/*
 * Plain holder for one scraped fixture row: match day, home team and away team as unvalidated
 * strings, each null until assigned.
 */
using System.Web;

namespace fenerfikstur
{
    public class MatchInfo
    {
        private string homeTeam;

        public string HomeTeam
        {
            get { return homeTeam; }
            set { homeTeam = value; }
        }

        private string awayTeam;

        public string AwayTeam
        {
            get { return awayTeam; }
            set { awayTeam = value; }
        }
        private string matchDay;

        public string MatchDay
        {
            get { return matchDay; }
            set { matchDay = value; }
        }

    }
}
