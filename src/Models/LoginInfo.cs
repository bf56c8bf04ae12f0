/*
 * Holds the login form model, session-backed accessors for the current user, and a filter that
 * gates actions on a login. CreateLoginSession writes each value under "LoginInfo." plus a key,
 * and the static properties read those same keys back. A missing session or key yields null, 0 or
 * an empty string rather than an error. IsLoggedIn depends only on the UserId key, and
 * SessionExpireFilterAttribute uses it to redirect visitors who have no login session.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Fenvoria.Models
{
    public class LogInModel
    {
        [Required(ErrorMessage = "User name is required.")]
        public string UserName { get; set; }
        [Required(ErrorMessage = "Password is required.")]
        public string Password { get; set; }
        public bool KeepMeLogin { get; set; }
        public string UserType { get; set; }
        public string IpAddress { get; set; }
    }

    /// <summary>
    /// The logged-in user, kept in the session.
    /// </summary>
    public static class LoginInfo
    {
        private static HttpSessionStateBase Session
        {
            // Returns null outside a request or when the session is unavailable; otherwise it
            // wraps the current session on each access.
            get { return HttpContext.Current == null || HttpContext.Current.Session == null ? null : new HttpSessionStateWrapper(HttpContext.Current.Session); }
        }

        private static object Get(string key)
        {
            // The "LoginInfo." prefix must match the one that CreateLoginSession writes with.
            return Session == null ? null : Session["LoginInfo." + key];
        }

        /// <summary>
        /// Any stored UserId counts as a login, even 0.
        /// </summary>
        public static bool IsLoggedIn { get { return Get("UserId") != null; } }
        /// <summary>
        /// Convert.ToInt64 of null gives 0, and Convert.ToString of null gives an empty string, so
        /// the properties below read as 0 or empty when nobody is logged in.
        /// </summary>
        public static long UserId { get { return Convert.ToInt64(Get("UserId")); } }
        public static long CourseId { get { return Convert.ToInt64(Get("CourseId")); } }
        public static string CourseName { get { return Convert.ToString(Get("CourseName")); } }
        public static string Email { get { return Convert.ToString(Get("Email")); } }
        public static string UserName { get { return Convert.ToString(Get("UserName")); } }
        public static string FirstName { get { return Convert.ToString(Get("FirstName")); } }
        public static string LastName { get { return Convert.ToString(Get("LastName")); } }
        public static string LoginUserType { get { return Convert.ToString(Get("LoginUserType")); } }
        public static string Image { get { return Convert.ToString(Get("Image")); } }

        public static void CreateLoginSession(LoginType loginType, long userId, long courseId, string courseName, string email, string userName, string password,
            string firstName, string lastName, string type, DateTime? lastLogin, string lastLoginIP, bool keepMeLogin,
            long golferId, string golferName, bool isGolferLogin, string golferEmail, string image)
        {
            // Values pair with the keys by position, so a new field needs an entry at the same
            // index in both arrays; password and keepMeLogin are not written to the session.
            var values = new object[] { loginType, userId, courseId, courseName, email, userName, firstName, lastName, type, lastLogin, lastLoginIP, golferId, golferName, isGolferLogin, golferEmail, image };
            var keys = new[] { "LoginType", "UserId", "CourseId", "CourseName", "Email", "UserName", "FirstName", "LastName", "LoginUserType", "LastLogin", "LastLoginIP", "GolferId", "GolferName", "IsGolferLogin", "GolferEmail", "Image" };
            for (int i = 0; i < keys.Length; i++)
                HttpContext.Current.Session["LoginInfo." + keys[i]] = values[i];

            var cookie = new HttpCookie("logincauser");
            // When the user asks to stay logged in, the cookie keeps the user name for 30 days;
            // otherwise an expiry in the past makes the browser drop any earlier cookie.
            if (keepMeLogin)
            {
                cookie.Values["uname"] = userName;
                cookie.Expires = DateTime.Now.AddDays(30);
            }
            else
                cookie.Expires = DateTime.Now.AddDays(-1);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
    }

    /// <summary>
    /// Sends a visitor with no login session to the login page.
    /// </summary>
    public class SessionExpireFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Setting Result before the action runs replaces the action with a redirect to the
            // login page.
            if (!LoginInfo.IsLoggedIn)
            {
                filterContext.Result = new RedirectResult("~/CourseAdmin/LogIn");
                return;
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
