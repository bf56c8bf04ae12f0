/*
 * Runs the course admin controller's SMTP settings, test-email and menu item actions against a
 * fresh TestApp in each test, logging in before any controller call. Results are checked through
 * view models, JSON payloads and direct SQL against the GF_ tables.
 */
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class SmtpMenuTests
    {
        /// <summary>
        /// Data is typed object and usually holds an anonymous type, so the named property is read
        /// by reflection; a result that is not a JsonResult throws on the cast.
        /// </summary>
        static object J(ActionResult r, string p) { var d = ((JsonResult)r).Data; return d.GetType().GetProperty(p).GetValue(d); }

        [Fact]
        public void SmtpSettingsUpdateTheCoursesRow()
        {
            using (var app = new TestApp())
            {
                app.LogIn(1, 1);
                app.Controller().SMTPDetails(new GF_SMTPSettings { SMTPHost = "a", SMTPPort = 25 }, new FormCollection());
                // Saving a second time for the same course must update the existing row, so the
                // count below stays at one.
                app.Controller().SMTPDetails(new GF_SMTPSettings { SMTPHost = "b", SMTPPort = 26, EnableTls = true }, new FormCollection());
                Assert.Equal(1L, app.Sql("SELECT COUNT(*) FROM GF_SMTPSettings WHERE CourseID = 1"));
                // The parameterless overload loads the stored settings as the view model, so
                // "b|26|True" shows that the second save's values replaced the first.
                var m = (GF_SMTPSettings)((ViewResult)app.Controller().SMTPDetails()).Model;
                Assert.Equal("b|26|True", m.SMTPHost + "|" + m.SMTPPort + "|" + m.EnableTls);
            }
        }

        [Fact]
        public void TestEmailFormAndAFailedSend()
        {
            using (var app = new TestApp())
            {
                app.LogIn(1, 1);
                var p = (PartialViewResult)app.Controller().LoadEmail("_TestEmail", "f@x.org", "127.0.0.1", "pw", 1, "u", "false");
                Assert.Equal("_TestEmail|127.0.0.1|1", p.ViewName + "|" + p.ViewBag.Host + "|" + p.ViewBag.Port);
                // Port 1 on the loopback address is expected to fail the send, and the action must
                // report result false rather than throw.
                Assert.Equal(false, J(app.Controller().SendEmail("u", "f@x.org", "t@x.org", "s", "b", "127.0.0.1", "pw", 1, false), "result"));
            }
        }

        [Fact]
        public void MenuItemsFilteredAndSwitched()
        {
            using (var app = new TestApp())
            {
                // Each category has one subcategory. The four items carry statuses A, I, A and D,
                // so one item is marked deleted.
                app.Sql("INSERT INTO GF_Category (ID, Name) VALUES (1, 'Food'), (2, 'Drinks'); INSERT INTO GF_SubCategory (ID, CategoryID, Name) VALUES (1, 1, 'Hot'), (2, 2, 'Cold');" +
                        "INSERT INTO GF_MenuItems (ID, SubCategoryID, Name, Status) VALUES (1, 1, 'Burger', 'A'), (2, 1, 'Fries', 'I'), (3, 2, 'Cola', 'A'), (4, 2, 'Gone', 'D');");
                app.LogIn(1, 1);
                var c = app.Controller();
                c.MenuItemList("drinks");
                // The filter "drinks" resolves to category ID 2 even though the stored name is
                // "Drinks".
                Assert.Equal(2L, c.TempData["MenuItemFilter"]);
                var g = JObject.FromObject(((JsonResult)app.Controller().GetSubCategoryList("", 2, 0, "", "", 1, 10)).Data);
                Assert.Equal("1 Cola Drinks", g["records"] + " " + g["rows"][0]["Name"] + " " + g["rows"][0]["Category"]);
                int n;
                new GF_SubCategory().GetSubCategory("fr", 0, 1, "name", "desc", 1, 10, out n);
                Assert.Equal(1, n);
                // Four items are seeded and the deleted "Gone" is not counted, so the total is 3.
                // A page size of 2 leaves one row on page 2.
                Assert.Single(new GF_SubCategory().GetSubCategory("", 0, 0, "", "", 2, 2, out n));
                Assert.Equal(3, n);

                Assert.Equal("success", J(app.Controller().UpdateFoodItemStatus(1, StatusType.InActive), "statusText"));
                Assert.Equal("I", app.Sql("SELECT Status FROM GF_MenuItems WHERE ID = 1"));
                // Item 4 is deleted, so reactivating it returns "error" instead of "success".
                Assert.Equal("error", J(app.Controller().UpdateFoodItemStatus(4, StatusType.Active), "statusText"));
            }
        }
    }
}
