using System;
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
        // EF reads its connection string once; read it before a TestApp's request puts Mono's web configuration in place.
        static LoginTests() { new FenvoriaEntities().Database.Connection.Dispose(); }

        [Fact]
        public void LogInShowsTheFormPrefilledFromTheCookieAndKeepsTheExpiryCheck()
        {
            using (var app = new TestApp())
            {
                var cookie = new HttpCookie("logincauser");
                cookie.Values["uname"] = "ann";
                cookie.Values["pwd"] = "secret";
                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "", cookie);
                var model = (LogInModel)((ViewResult)app.Controller().LogIn()).Model;
                Assert.Equal("ann", model.UserName);
                Assert.True(model.KeepMeLogin);

                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "");
                var controller = app.Controller();
                controller.ModelState.AddModelError("UserName", "User name is required.");
                var empty = (ViewResult)controller.LogIn(new LogInModel());
                Assert.Null(empty.ViewBag.ErrorMessage);
                Assert.False(controller.ModelState.IsValid);

                app.Request("http://127.0.0.1/CourseAdmin/LogIn", "");
                var posted = (ViewResult)app.Controller().LogIn(new LogInModel { UserName = "ann", Password = "secret" });
                Assert.Equal("There is some problem with application. Please contact your system administrator.", (string)posted.ViewBag.ErrorMessage);
            }
        }

        class Invoker : ControllerActionInvoker
        {
            public ActionResult Result;
            protected override void InvokeActionResult(ControllerContext context, ActionResult result) { Result = result; }
        }

        static ActionResult Invoke(TestApp app, string action)
        {
            var controller = app.Controller();
            var invoker = new Invoker();
            invoker.InvokeAction(controller.ControllerContext, action);
            return invoker.Result;
        }

        const string User = "INSERT INTO GF_AdminUsers (UserName, Password, FirstName, LastName, Email, Type, RoleId, CourseId, Status, IsOnline) VALUES ";

        [Fact]
        public void CourseLoginAndLockCountFailedAttemptsAgainstTheLockTime()
        {
            using (var app = new TestApp())
            {
                app.Sql(User + "('ann','pw','A','L','a@x','K',null,1,'A',0), ('bob','pw','B','L','b@x','CA',null,1,'I',0);" +
                    "INSERT INTO GF_Settings (CourseID, Name, Value) VALUES (1, 'Login Lock Time', '10')");
                var ann = new LogInModel { UserName = "ann", Password = "pw", IpAddress = "1.2.3.4" };
                Assert.False(new Users().CourseLogin(new LogInModel { UserName = "ann", Password = "PW" }));
                Assert.False(new Users().CourseLogin(new LogInModel { UserName = "bob", Password = "pw" }));
                var repo = new Users();
                repo.loginLock(ann, 3);
                Assert.False(repo.loginLock(ann));
                repo.loginLock(ann, 4);
                Assert.True(repo.loginLock(ann));
                app.Sql("UPDATE GF_AdminUsers SET LastLoginAttempt = datetime('now', 'localtime', '-11 minutes')");
                Assert.False(repo.loginLock(ann));
                Assert.True(repo.CourseLogin(ann));
                Assert.Equal("1.2.3.4", repo.UserObj.LastLoginIP);
                Assert.Equal(0L, app.Sql("SELECT LoginAttempt FROM GF_AdminUsers WHERE UserName = 'ann'"));
            }
        }

        [Fact]
        public void SessionExpiryRedirectsAndLogOffMarksTheUserOffline()
        {
            using (var app = new TestApp())
            {
                Assert.Equal("~/CourseAdmin/LogIn", ((RedirectResult)Invoke(app, "Dashboard")).Url);
                app.Sql(User + "('ann','pw','A','L','a@x','CA',null,1,'A',1)");
                app.LogIn(1, 1);
                Assert.IsType<ViewResult>(Invoke(app, "Dashboard"));
                var result = (RedirectToRouteResult)app.Controller().LogOff();
                Assert.Equal("LogIn", result.RouteValues["action"]);
                Assert.Equal(false, app.Sql("SELECT IsOnline FROM GF_AdminUsers"));
                Assert.False(LoginInfo.IsLoggedIn);
            }
        }

        [Fact]
        public void DashboardAndRightsComeFromTheRoleOrAllForACourseAdmin()
        {
            using (var app = new TestApp())
            {
                app.Sql(User + "('ann','pw','A','L','a@x','CA',null,1,'A',1), ('kit','pw','K','L','k@x','K',1,1,'A',1);" +
                    "INSERT INTO GF_Roles (Name, CourseID, Status) VALUES ('Kitchen', 1, 'A');" +
                    "INSERT INTO GF_RoleModules (RoleId, ModuleId, ReadFlag, AddFlag, UpdateFlag, DeleteFlag) VALUES (1, 2, 1, 1, 0, 0), (1, 3, 0, 0, 0, 0);" +
                    "INSERT INTO GF_Golfer (CourseID, IsApprovedForOldCourse) VALUES (1, 0), (1, 0), (2, 0)");
                app.LogIn(1, 1);
                var c = app.Controller();
                var modules = (System.Collections.Generic.List<GF_RoleModules>)((ViewResult)c.Dashboard()).Model;
                Assert.Equal(12, modules.Count);
                Assert.Equal(2, (int)c.ViewBag.UserCount);
                Assert.Equal("True", c.ViewBag.DeleteFlag);

                app.LogIn(2, 1, UserType.Kitchen);
                c = app.Controller();
                Assert.Equal("RoleList", ((System.Collections.Generic.List<GF_RoleModules>)((ViewResult)c.Dashboard()).Model).Single().GF_Modules.Url);
                c.RoleList();
                Assert.Equal("True|True|False|False", string.Join("|", c.ViewBag.ReadFlag, c.ViewBag.AddFlag, c.ViewBag.UpdateFlag, c.ViewBag.DeleteFlag));
                app.Sql("UPDATE GF_Roles SET Status = 'I'");
                c = app.Controller();
                c.RoleList();
                Assert.Equal("False", c.ViewBag.ReadFlag);
            }
        }
    }
}
