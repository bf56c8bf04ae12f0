using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        /// <summary>The time after the last activity at which a user goes offline (setting UserAutoLogoutSchedularMinutes); null when not set.</summary>
        private static DateTime? AutoLogoutLimit()
        {
            int minutes;
            if (!int.TryParse(ConfigurationManager.AppSettings["UserAutoLogoutSchedularMinutes"], out minutes) || minutes <= 0)
                return null;
            return DateTime.UtcNow.AddMinutes(-minutes);
        }

        /// <summary>The course's online golfers idle longer than the auto-logout time go offline.</summary>
        public static void GolferAutoLogout(long courseId)
        {
            DateTime? limit = AutoLogoutLimit();
            if (limit == null)
                return;
            using (var db = new FenvoriaEntities())
            {
                foreach (var golfer in db.GF_Golfer.Where(x => x.CourseID == courseId && x.IsOnline == true && (x.LastActivity == null || x.LastActivity < limit)))
                    golfer.IsOnline = false;
                db.SaveChanges();
            }
        }

        /// <summary>The course's online staff idle longer than the auto-logout time go offline.</summary>
        public static void CourseUserAutoLogout(long courseId)
        {
            DateTime? limit = AutoLogoutLimit();
            if (limit == null)
                return;
            using (var db = new FenvoriaEntities())
            {
                db.Configuration.ValidateOnSaveEnabled = false; // only IsOnline changes: a user's incomplete profile must not keep it online
                foreach (var user in db.GF_AdminUsers.Where(x => x.CourseId == courseId && x.IsOnline == true && (x.LastActivity == null || x.LastActivity < limit)))
                    user.IsOnline = false;
                db.SaveChanges();
            }
        }

        /// <summary>A time span as minutes and seconds, "mm:ss".</summary>
        private static string MinutesText(TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
        }

        /// <summary>
        /// The golfer's round of today from its hole start times: the current hole and the time on it, the minutes
        /// since the golfer's last activity, the total time, the time on each hole, the round status and the tee.
        /// </summary>
        public static void GetGolferHoleInformation(long courseId, long golferId, out string currentHole, out string currentHoleTime, out long lastIdleTime, out string totalTime, out Dictionary<string, string> holeTimes, out string roundStatus, out string tee)
        {
            DateTime now = DateTime.UtcNow, today = now.Date;
            currentHole = currentHoleTime = totalTime = tee = "";
            holeTimes = new Dictionary<string, string>();
            using (var db = new FenvoriaEntities())
            {
                DateTime? lastActivity = db.GF_Golfer.Where(x => x.ID == golferId).Select(x => x.LastActivity).FirstOrDefault();
                lastIdleTime = lastActivity == null ? 0 : (long)(now - lastActivity.Value).TotalMinutes;
                var rows = db.GF_GolferHoleTime.Where(x => x.GolferID == golferId && x.CourseID == courseId && x.StartTime >= today)
                    .OrderBy(x => x.StartTime).ToList();
                if (rows.Count == 0)
                {
                    roundStatus = "No round started yet.";
                    return;
                }
                var spent = new Dictionary<string, TimeSpan>();
                for (int i = 0; i < rows.Count; i++)
                {
                    string hole = Convert.ToString(rows[i].HoleNumber);
                    TimeSpan time = (i + 1 < rows.Count ? rows[i + 1].StartTime : now) - rows[i].StartTime;
                    spent[hole] = spent.ContainsKey(hole) ? spent[hole] + time : time;
                }
                foreach (var hole in spent)
                    holeTimes[hole.Key] = MinutesText(hole.Value);
                var last = rows[rows.Count - 1];
                currentHole = Convert.ToString(last.HoleNumber);
                currentHoleTime = MinutesText(now - last.StartTime);
                totalTime = MinutesText(now - rows[0].StartTime);
                tee = last.Tee ?? "";
                roundStatus = "Round in progress.";
            }
        }
    }
}
