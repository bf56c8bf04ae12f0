/*
 * Tests the course admin login flow: the login form and its remember-me cookie, the lock after
 * repeated failures, the session filter, dashboard and role rights, and log-off. The lock test
 * calls the Users repository directly, while the others go through the controller. Admin rows are
 * inserted through the shared U prefix. Session state is written by app.LogIn or
 * LoginInfo.CreateLoginSession, so those calls come before any action that needs a login.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Fenvoria.Models;
using Fenvoria.Repositories;
using Xunit;

namespace Fenvoria.Tests
{
    public class LoginTests
    {
        // EF reads its config once: before a request sets Mono's web config.

        const string U = "INSERT INTO GF_AdminUsers (UserName, Password, Type, RoleId, CourseId, Status, IsOnline) VALUES ";

        [Fact]
        public void LogInShowsTheFormPrefilledFromTheCookieAndKeepsTheExpiryCheck()
        {
            using (var app = new TestApp())
            {
                // The logincauser cookie holds the user name and password. The form takes the name
                // and ticks keep-me-login, but never fills the password.
                var cookie = new HttpCookie("logincauser");
                cookie.Values["uname"] = "ann";
                cookie.Values["pwd"] = "secret";
                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "", cookie);
                var model = (LogInModel)((ViewResult)app.Controller().LogIn()).Model;
                Assert.Equal("ann", model.UserName);
                Assert.True(model.KeepMeLogin);
                Assert.Null(model.Password);
                // Once a login session is created with these arguments, the response cookie no
                // longer holds a pwd value.
                LoginInfo.CreateLoginSession(LoginType.CourseAdmin, 1, 1, "", "", "ann", "secret", "", "", "CA", null, "", true, 0, "", false, "", "");
                Assert.Null(HttpContext.Current.Response.Cookies["logincauser"]["pwd"]);

                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "");
                var controller = app.Controller();
                // With a model error already present, the post returns the form with no error
                // message and the state stays invalid.
                controller.ModelState.AddModelError("UserName", "User name is required.");
                var empty = (ViewResult)controller.LogIn(new LogInModel());
                Assert.Null(empty.ViewBag.ErrorMessage);
                Assert.False(controller.ModelState.IsValid);

                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "");
                // No users are seeded here, so a well-formed post gets the generic application
                // error.
                var posted = (ViewResult)app.Controller().LogIn(new LogInModel { UserName = "ann", Password = "secret" });
                Assert.Equal("There is some problem with application. Please contact your system administrator.", (string)posted.ViewBag.ErrorMessage);
            }
        }

        [Fact]
        public void LockAfterFourFailures()
        {
            using (var app = new TestApp())
            {
                app.Sql(U + "('ann','pw','K',0,1,'A',0), ('bob','pw','CA',0,1,'I',0); INSERT INTO GF_Settings VALUES (1, 1, 'Login Lock Time', '10')");
                var ann = new LogInModel { UserName = "ann", Password = "pw" };
                var r = new Users();
                // A password in different case and an inactive user both fail to log in.
                Assert.False(r.CourseLogin(new LogInModel { UserName = "ann", Password = "PW" }) || r.CourseLogin(new LogInModel { UserName = "bob", Password = "pw" }));
                // The overload with a count sets the failed attempts, and the one without reports
                // whether the account is locked. Three attempts leave it open; four lock it.
                r.loginLock(ann, 3);
                bool three = r.loginLock(ann);
                r.loginLock(ann, 4);
                Assert.True(!three && r.loginLock(ann));
                // The lock lasts the 10 minutes set in GF_Settings. Moving the last attempt 11
                // minutes back unlocks the account, and the successful login then resets
                // LoginAttempt to 0.
                app.Sql("UPDATE GF_AdminUsers SET LastLoginAttempt = datetime('now', 'localtime', '-11 minutes')");
                Assert.True(!r.loginLock(ann) && r.CourseLogin(ann));
                Assert.Equal(0L, app.Sql("SELECT LoginAttempt FROM GF_AdminUsers WHERE ID = 1"));
            }
        }

        [Fact]
        public void ExpiryDashboardRightsAndLogOff()
        {
            using (var app = new TestApp())
            {
                app.Sql(U + "('ann','pw','CA',0,1,'A',1), ('kit','pw','K',1,1,'A',1); INSERT INTO GF_Roles VALUES (1, 'Cook', 1, 'A', null);" +
                    "INSERT INTO GF_RoleModules VALUES (1, 1, 2, 1, 1, 0, 0), (2, 1, 3, 0, 0, 0, 0), (3, 1, 1, 1, 0, 0, 0); INSERT INTO GF_Golfer (CourseID, IsApprovedForOldCourse) VALUES (1, 0), (2, 0)");
                var f = new ActionExecutingContext();
                // With no session, the filter sets a redirect to the login page as the result
                // instead of letting the action run.
                new SessionExpireFilterAttribute().OnActionExecuting(f);
                Assert.Equal("~/CourseAdmin/LogIn", ((RedirectResult)f.Result).Url);
                app.LogIn(1, 1);
                var c = app.Controller();
                // As course admin, the dashboard model holds 12 module rows, the user count is 1
                // and the delete flag is true.
                Assert.Equal("12 1 True", ((List<GF_RoleModules>)((ViewResult)c.Dashboard()).Model).Count + " " + c.ViewBag.UserCount + " " + c.ViewBag.DeleteFlag);
                app.LogIn(2, 1, UserType.Kitchen);
                c = app.Controller();
                // As a kitchen user with role 1, only the two modules whose read flag is set
                // appear, shown here by Url.
                Assert.Equal("Dashboard RoleList", string.Join(" ", ((List<GF_RoleModules>)((ViewResult)c.Dashboard()).Model).Select(x => x.GF_Modules.Url)));
                c.RoleList();
                // RoleList takes the role's rights for that module: read and add on, update and
                // delete off.
                Assert.Equal("True True False False", string.Join(" ", c.ViewBag.ReadFlag, c.ViewBag.AddFlag, c.ViewBag.UpdateFlag, c.ViewBag.DeleteFlag));
                // Once the role is inactive its rights no longer apply, and read turns false.
                app.Sql("UPDATE GF_Roles SET Status = 'I'");
                (c = app.Controller()).RoleList();
                Assert.Equal("False", c.ViewBag.ReadFlag);
                app.Controller().LogOff();
                // Log-off marks the kitchen user offline in the table and ends the session.
                Assert.Equal("False False", app.Sql("SELECT IsOnline FROM GF_AdminUsers WHERE ID = 2") + " " + LoginInfo.IsLoggedIn);
            }
        }
    }
}
