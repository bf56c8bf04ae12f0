using System.Web;
using System.Web.Mvc;
using Fenvoria.Models;
using Xunit;

namespace Fenvoria.Tests
{
    public class LoginTests
    {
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
    }
}
