using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public interface IUsers
    {
        GF_AdminUsers UserObj { get; }
        bool CourseLogin(LogInModel obj);
        bool loginLock(LogInModel obj);
        void loginLock(LogInModel obj, int attempt);
    }

    public partial class Users : IUsers
    {
        /// <summary>The types of the course's own users (all but the super admin).</summary>
        private static readonly string[] CourseSideTypes = { UserType.CourseAdmin, UserType.Cartie, UserType.Kitchen, UserType.Ranger, UserType.Proshop };

        public Users() { }

        /// <summary>
        /// Loads the logged-in course's user of that id into UserObj (null for a new one).
        /// </summary>
        public Users(long id)
        {
            if (id != 0)
            {
                var user = GetUser(id);
                UserObj = user.ID == 0 ? null : user;
            }
        }

        public GF_AdminUsers UserObj { get; private set; }
        public string Message { get; private set; }

        #region Login
        /// <summary>
        /// Logs in an active course-side user with that user name and password: keeps the login and
        /// its IP, resets the failed attempts and marks the user online.
        /// </summary>
        public bool CourseLogin(LogInModel obj)
        {
            using (var db = new FenvoriaEntities())
            {
                var user = LoginUser(db, obj.UserName);
                if (user == null || user.Password != obj.Password)
                {
                    Message = "Invalid User";
                    return false;
                }
                user.LastLogin = DateTime.Now;
                user.LastLoginIP = obj.IpAddress;
                user.LoginAttempt = 0;
                user.IsOnline = true;
                user.LastActivity = DateTime.UtcNow;
                db.Configuration.ValidateOnSaveEnabled = false; // only these columns change
                db.SaveChanges();
                UserObj = user;
                return true;
            }
        }

        /// <summary>
        /// True while the account has 4 failed attempts, the last within the course's "login lock time" (minutes, default 5).
        /// </summary>
        public bool loginLock(LogInModel obj)
        {
            using (var db = new FenvoriaEntities())
            {
                var user = LoginUser(db, obj.UserName);
                if (user == null || (user.LoginAttempt ?? 0) < 4 || user.LastLoginAttempt == null)
                    return false;
                var setting = db.GF_Settings.FirstOrDefault(x => x.Name.ToLower().Contains("login lock time") && x.CourseID == user.CourseId);
                double minutes;
                if (setting == null || !double.TryParse(setting.Value, out minutes))
                    minutes = 5;
                return DateTime.Now.Subtract(user.LastLoginAttempt.Value).TotalMinutes < minutes;
            }
        }

        /// <summary>
        /// Records failed attempt number <paramref name="attempt"/> and its time.
        /// </summary>
        public void loginLock(LogInModel obj, int attempt)
        {
            using (var db = new FenvoriaEntities())
            {
                var user = LoginUser(db, obj.UserName);
                if (user == null)
                    return;
                user.LoginAttempt = attempt;
                user.LastLoginAttempt = DateTime.Now;
                db.Configuration.ValidateOnSaveEnabled = false; // only these columns change
                db.SaveChanges();
            }
        }

        private static GF_AdminUsers LoginUser(FenvoriaEntities db, string userName)
        {
            return db.GF_AdminUsers.FirstOrDefault(x => x.UserName == userName && x.Status == StatusType.Active && CourseSideTypes.Contains(x.Type));
        }
        #endregion
    }
}
