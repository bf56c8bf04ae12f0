/*
 * Handles course-admin sign-in, sign-out and a small recurring-date helper for the course builder.
 * The GET LogIn clears the session and fills in the user name from a remember-me cookie. The POST
 * LogIn checks credentials through the Users repository and builds the login session on success.
 * On failure it counts attempts in Session["LoginHitCount"] and reports the tries left or the
 * remaining lock time. The lock state is split between that session counter and the user's stored
 * LoginAttempt and LastLoginAttempt, which repo.loginLock updates. SetRecurringDates keeps
 * recurring-date values in the session for later course-builder requests, and LogOff ends the
 * login and clears the session.
 */
using Fenvoria.Models;
using Fenvoria.Repositories;
using System;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : Controller
    {
            [SessionExpireFilter]
        public ActionResult testRecurring()
        {
            // Renders the shared recurring-days partial without a model.
            return PartialView("~/Views/Shared/_RecurringDays.cshtml"); 
        }

            [SessionExpireFilter]
        public ActionResult SetRecurringDates(string RecurringDates, string RecDateDescription, string coursebuildertitle)
        {
            // The three values go under fixed session keys, so later requests in the same session
            // can read them; nulls are stored as given, and the JSON reply always carries success
            // "0".
            Session["sessionRecurringDates"] = RecurringDates;
            Session["sessionRecDateDescription"] = RecDateDescription;
            Session["sessioncoursebuildertitle"] = coursebuildertitle;
            return Json(new { success = "0" });
        }

        public ActionResult Index()
        {
            // Shows the LogIn view directly with no model, so the GET LogIn setup (session clear,
            // cookie prefill) does not run.
            return View("LogIn");
        }

        public ActionResult LogIn()
        {
            // Clearing first drops any earlier login and the failed-attempt counter, so each visit
            // to the sign-in page starts the session count afresh.
            Session.Clear();
            SelectedCourseID = 0;
            LogInModel obj = new LogInModel() { UserType = Fenvoria.Models.UserType.CourseAdmin };
            Session["ForLogin"] = "Course Admin";
            // When cookie logincauser has a non-empty uname value, the name is filled in and
            // KeepMeLogin is ticked; only the name is restored.
            if (Request.Cookies["logincauser"] != null)
            {
                if (!String.IsNullOrEmpty(Request.Cookies["logincauser"].Values["uname"]))
                {
                    obj.UserName = Request.Cookies["logincauser"].Values["uname"];
                    obj.KeepMeLogin = true;
                }
            }
            return View(obj);
        }

        [HttpPost]
        public ActionResult LogIn(Models.LogInModel obj)
        {
            Repositories.IUsers repo = new Repositories.Users();
            // On invalid model state the form is shown again with no error message and no attempt
            // counted.
            if (ModelState.IsValid)
            {
                DateTime expiryDate = Convert.ToDateTime("03/26/2015");
                DateTime secondDate = expiryDate.AddDays(Convert.ToInt32(ConfigurationManager.AppSettings["userid"]));
                // Login is refused with a generic message once the current time passes a cutoff,
                // computed as a fixed date plus the "userid" app setting in days, or when
                // repo.loginLock(obj) returns true.
                if (DateTime.Now > secondDate || repo.loginLock(obj))
                {
                    ViewBag.ErrorMessage = "There is some problem with application. Please contact your system administrator.";
                    return View(obj);
                }
                else
                {
                    obj.IpAddress = Request.ServerVariables["REMOTE_ADDR"];
                    // Defaults the user type to CourseAdmin before CourseLogin is called.
                    if (obj.UserType == null) obj.UserType = Fenvoria.Models.UserType.CourseAdmin;
                    if (repo.CourseLogin(obj))
                    {
                        // After success the user row is looked up again by name for Email and
                        // CourseId; the course name falls back to "Course Admin" when no matching
                        // course is found.
                        var usr = Db.GF_AdminUsers.FirstOrDefault(x => x.UserName == obj.UserName);
                        var courseData = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == usr.CourseId);
                        string courseNm = "Course Admin";
                        if (courseData != null)
                            courseNm = courseData.COURSE_NAME;
                        Models.LoginInfo.CreateLoginSession(Models.LoginType.CourseAdmin, repo.UserObj.ID, repo.UserObj.CourseId ?? 0, courseNm, usr.Email, repo.UserObj.UserName, obj.Password, repo.UserObj.FirstName, repo.UserObj.LastName, repo.UserObj.Type, repo.UserObj.LastLogin, repo.UserObj.LastLoginIP, obj.KeepMeLogin, 0, "", false, "", repo.UserObj.Image);
                        // Resetting these keys stops failed-attempt and auto-logout state from
                        // carrying into the new login.
                        Session["LoginHitCount"] = null;
                        Session["AutoLogoutStartTime"] = null;
                        return RedirectToAction("Dashboard");
                    }
                    else
                    {
                        string validationmsg = "Invalid User";

                        // Failures are only counted for an active user whose Type contains one of
                        // the five listed roles; for any other name the message stays "Invalid
                        // User" and nothing is stored.
                        var userData = Db.GF_AdminUsers.FirstOrDefault(x => x.UserName == obj.UserName && x.Status == Models.StatusType.Active && (x.Type.Contains(Models.UserType.CourseAdmin) || x.Type.Contains(Models.UserType.Cartie) || x.Type.Contains(Models.UserType.Kitchen) || x.Type.Contains(Models.UserType.Ranger) || (x.Type.Contains(Models.UserType.Proshop))));

                        if (userData != null)
                        {
                            var loginblocktime = Db.GF_Settings.FirstOrDefault(x => x.Name.ToLower().Contains("login lock time") && x.CourseID == userData.CourseId);
                            // The lock length in minutes comes from the course setting whose name
                            // contains "login lock time", defaulting to 5, but the blocking
                            // branches also need that setting to exist.
                            double loginlocktime = loginblocktime == null ? 5 : Convert.ToDouble(loginblocktime.Value);
                            if (Session["LoginHitCount"] != null)
                            {
                                // The session count is raised before the checks, so the messages
                                // below use the count that includes this attempt.
                                Session["LoginHitCount"] = Convert.ToInt32(Session["LoginHitCount"]) + 1;
                                // A stored count of exactly 4 means the account may be locked, so
                                // elapsed time since the last attempt is compared with the lock
                                // length.
                                if (4 == (userData.LoginAttempt ?? 0))
                                {
                                    if (loginblocktime != null)
                                    {
                                        expiryDate = DateTime.Now;
                                        var difftime = expiryDate.Subtract(userData.LastLoginAttempt.Value).TotalMinutes;
                                        if (loginlocktime >= difftime)
                                        {
                                            // With a 5-minute lock and the last attempt 2 minutes
                                            // ago, difftime is 2 and the message reads "blocked
                                            // for 3 minutes".
                                            validationmsg = "Your account is blocked for " + Math.Round(loginlocktime - difftime).ToString() + " minutes";
                                        }
                                        else
                                        {
                                            // Once the lock period has passed, the stored count is
                                            // reset and this attempt becomes the first of a fresh
                                            // run.
                                            userData.LoginAttempt = 0;
                                            Db.SaveChanges();

                                            Session["LoginHitCount"] = 1;
                                            // Tries left are 4 - count + 1, so count 1 shows 4
                                            // tries and count 3 shows 2; the same count is then
                                            // handed to repo.loginLock.
                                            validationmsg = "The sign in information you provided was incorrect. You have " + (4 - Convert.ToInt32(Session["LoginHitCount"]) + 1).ToString() + " tries remaining.";
                                            repo.loginLock(obj, Convert.ToInt32(Session["LoginHitCount"]));
                                        }
                                    }
                                    else
                                    {
                                        validationmsg = "The sign in information you provided was incorrect. You have " + (4 - Convert.ToInt32(Session["LoginHitCount"]) + 1).ToString() + " tries remaining.";
                                        repo.loginLock(obj, Convert.ToInt32(Session["LoginHitCount"]));
                                    }
                                }
                                else
                                {
                                    validationmsg = "The sign in information you provided was incorrect. You have " + (4 - Convert.ToInt32(Session["LoginHitCount"]) + 1).ToString() + " tries remaining.";
                                    repo.loginLock(obj, Convert.ToInt32(Session["LoginHitCount"]));
                                }
                            }
                            else
                            {
                                // On the first failure in this session, the stored attempt time
                                // and count decide whether the lock still holds, so a new session
                                // cannot skip an active lock.
                                if (loginblocktime != null && userData.LastLoginAttempt != null)
                                {
                                    expiryDate = DateTime.Now;
                                    var difftime = expiryDate.Subtract(userData.LastLoginAttempt.Value).TotalMinutes;
                                    if (loginlocktime >= difftime && userData.LoginAttempt >= 4)
                                    {
                                        validationmsg = "Your account is blocked for " + Math.Round(loginlocktime - difftime).ToString() + " minutes";
                                    }
                                    else
                                    {
                                        userData.LoginAttempt = 0;
                                        Db.SaveChanges();
                                        Session["LoginHitCount"] = 1;
                                        validationmsg = "The sign in information you provided was incorrect. You have " + (4 - Convert.ToInt32(Session["LoginHitCount"]) + 1).ToString() + " tries remaining.";
                                        repo.loginLock(obj, Convert.ToInt32(Session["LoginHitCount"]));
                                    }
                                }
                                else
                                {
                                    // With no lock setting or no earlier attempt recorded, the
                                    // session count simply starts at 1.
                                    Session["LoginHitCount"] = 1;
                                    validationmsg = "The sign in information you provided was incorrect. You have " + (4 - Convert.ToInt32(Session["LoginHitCount"]) + 1).ToString() + " tries remaining.";
                                    repo.loginLock(obj, Convert.ToInt32(Session["LoginHitCount"]));
                                }
                            }
                        }
                        // Every failure path shows the form again with the chosen message.
                        ViewBag.ErrorMessage = validationmsg;
                    }
                    return View(obj);
                }
            }
            return View(obj);
        }

        public ActionResult LogOff()
        {
            // LogoutAdminUsers runs before Session.Clear, so any session data it reads is still
            // present.
            CommonFunctions.LogoutAdminUsers();
            Session.Clear();
            return RedirectToAction("LogIn");
        }
    }
}
