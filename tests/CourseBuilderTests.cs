/*
 * xUnit tests for the controller's course builder actions, each run on a seeded TestApp holding
 * course 1 and a logged-in user. Seed, Save and Check set up the course, save a builder with its
 * holes as JSON, and run the recurring date check, which answers through session values. The tests
 * then read rows back with SQL counts. They cover the page view, the title and original checks,
 * saving and replacing holes, and refusing taken or missing recurring dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class CourseBuilderTests
    {
        /// <summary>
        /// Reads a JsonResult's Data as a JObject so fields such as _success can be indexed.
        /// </summary>
        static JObject J(ActionResult r) { return JObject.FromObject(((JsonResult)r).Data); }

        static TestApp Seed()
        {
            var app = new TestApp();
            app.Sql("INSERT INTO GF_CourseInfo (ID, COURSE_NAME, LATITUDE, LONGITUDE, ClubHouseID, Status) VALUES (1, 'Oak', '40.1', '-75.2', 1, 'A');");
            app.LogIn(1, 1);
            return app;
        }

        /// <summary>
        /// sql is the rest of the query after FROM, so a table name may carry a WHERE clause.
        /// </summary>
        static long Count(TestApp app, string sql) { return Convert.ToInt64(app.Sql("SELECT COUNT(*) FROM " + sql)); }

        /// <summary>
        /// day is given as yyyy-MM-dd and stored at midnight as an active date of that builder in
        /// course 1.
        /// </summary>
        static void Rec(TestApp app, long id, string day) => app.Sql("INSERT INTO GF_CourseBuilderRecDates (CourseBuilderId, CourseId, RecDate, Status) VALUES (" + id + ", 1, '" + day + " 00:00:00', 'A')");

        /// <summary>
        /// Builds one hole as relaxed JSON with coordinates taken from n; for example, H(2, "F")
        /// gives hole 2 at '42' and '-72'.
        /// </summary>
        static string H(int n, string type) => "{HoleNumber:" + n + ",Latitude:'4" + n + "',Longitude:'-7" + n + "',DragItemType:'" + type + "'}";

        static JObject Save(TestApp app, string id, string holes)
        {
            app.Request("http://127.0.0.1/", "");
            // Only the builder id and the holes JSON vary; the other arguments are fixed.
            return J(app.Controller().CourseBuilder("CA", 1, "", "Main", "O", "2027-01-01", "", id, "A", holes, "CourseBuilder"));
        }

        static string Check(TestApp app, string dates, string id = "0", string title = "Map")
        {
            app.Request("http://127.0.0.1/", "");
            app.Controller().CheckRecurringDates(dates, "Weekends", id, title);
            // The check answers through the session, so the message is read back from
            // RecurringTempMsg.
            return (string)app.Session["RecurringTempMsg"];
        }

        [Fact]
        public void PageShowsCourseAndRecurringStep()
        {
            using (var app = Seed())
            {
                app.Session["RecurringTempMsg"] = "Please select dates.";
                app.Session["RecurringTempDates"] = new List<DateTime?> { new DateTime(2027, 5, 1) };
                app.Session["RecurringCourseBuilderId"] = 7L;
                var page = (ViewResult)app.Controller().CourseBuilder();
                Assert.Equal(1L, (long)page.ViewBag.CourseId);
                Assert.Equal("Please select dates.", (string)page.ViewBag.RecDateMsg);
                // A date list in session shows as the text "Dates in session", and the builder id
                // shows as a string.
                Assert.Equal("Dates in session", (string)page.ViewBag.RecDates);
                Assert.Equal("7", (string)page.ViewBag.CourseBuilderId);
            }
        }

        [Fact]
        public void TitleAndOriginalChecks()
        {
            using (var app = Seed())
            {
                // With no builder yet the original check fails; after builder 5 is inserted it
                // succeeds.
                Assert.False((bool)J(app.Controller().CheckCourseBuildOrignal())["_success"]);
                app.Sql("INSERT INTO GF_CourseBuilder (ID, CourseID, Title, CoordinateType, Status) VALUES (5, 1, 'Main', 'O', 'A');");
                var taken = J(app.Controller().CheckCourseBuildTitle("Main"));
                Assert.False((bool)taken["_success"]);
                Assert.Equal("Title already exists.", (string)taken["_message"]);
                // Passing the builder's own id lets it keep its title.
                Assert.True((bool)J(app.Controller().CheckCourseBuildTitle("Main", "5"))["_success"]);
                Assert.True((bool)J(app.Controller().CheckCourseBuildOrignal())["_success"]);
            }
        }

        [Fact]
        public void SaveKeepsHolesAndDatesThenReplacesHoles()
        {
            using (var app = Seed())
            {
                app.Session["RecurringTempDatesForSubmit"] = new List<DateTime?> { new DateTime(2027, 5, 1), new DateTime(2027, 5, 2) };
                app.Session["RecurringDescriptionForSubmit"] = "Weekends";
                var first = Save(app, "0", "[" + H(1, "T") + "," + H(2, "F") + "," + H(3, "T") + "]");
                long id = (long)first["_intCourseBuilderId"];
                Assert.Equal(3, Count(app, "GF_CourseBuilderHolesDetail WHERE CourseBuilderID = " + id));
                // The two session dates become active date rows for the new builder.
                Assert.Equal(2, Count(app, "GF_CourseBuilderRecDates WHERE Status = 'A' AND CourseId = 1 AND CourseBuilderId = " + id));
                Assert.Equal("Weekends", app.Sql("SELECT RecDateDescription FROM GF_CourseBuilder WHERE ID = " + id));

                var holes = J(app.Controller().GetCourseHoleDetails())["golfers"];
                Assert.Equal(3, holes.Count());
                // Hole type F comes back as Flag, and the holes keep their order.
                Assert.Equal("Flag", (string)holes[1]["dragItemType"]);

                // Holes text that is not JSON makes the save fail.
                Assert.False((bool)Save(app, id.ToString(), "x")["_success"]);
                var second = Save(app, id.ToString(), "[" + H(9, "C") + "]");
                Assert.Equal(id, (long)second["_intCourseBuilderId"]);
                // Saving again with the same id replaces all holes, while the dates and the single
                // builder row stay.
                Assert.Equal(9L, app.Sql("SELECT HoleNumber FROM GF_CourseBuilderHolesDetail"));
                Assert.Equal(2, Count(app, "GF_CourseBuilderRecDates"));
                Assert.Equal(1, Count(app, "GF_CourseBuilder"));
            }
        }

        [Fact]
        public void RecurringDatesRefuseTakenOrNoneAndCreateBuilder()
        {
            using (var app = Seed())
            {
                app.Controller().SetRecurringDates("05_01_2027", "Weekends", "Map");
                Assert.Equal("05_01_2027", app.Session["sessionRecurringDates"]);
                Assert.Equal("~/Views/Shared/_RecurringDays.cshtml", ((PartialViewResult)app.Controller().testRecurring()).ViewName);

                Assert.Equal("Please select dates.", Check(app, ""));
                Rec(app, 99, "2027-05-02");
                // One taken date refuses the whole selection and names that day; nothing is staged
                // for submit and no builder is created.
                Assert.Equal("You can not proceed because following dates are already occupied:\n\n2/5/2027", Check(app, "05_01_2027,05_02_2027"));
                Assert.Null(app.Session["RecurringTempDatesForSubmit"]);
                Assert.Equal(0, Count(app, "GF_CourseBuilder"));

                // Free dates give an empty message, create a builder with the given title and
                // stage both dates in session.
                Assert.Equal("", Check(app, "05_01_2027,05_03_2027"));
                long id = (long)app.Session["RecurringCourseBuilderId"];
                Assert.Equal("Map", app.Sql("SELECT Title FROM GF_CourseBuilder WHERE CoordinateType = 'O' AND BuildBy = 'CA' AND Status = 'A' AND CourseID = 1"));
                Assert.Equal(2, ((List<DateTime?>)app.Session["RecurringTempDatesForSubmit"]).Count);

                // Edit mode: no new builder; its own dates are not taken.
                Rec(app, id, "2027-05-03");
                // In edit mode the builder's own date does not count as taken.
                Assert.Equal("", Check(app, "05_03_2027", id.ToString()));
                Assert.Equal(id, (long)app.Session["RecurringCourseBuilderId"]);
                Assert.Equal(1, Count(app, "GF_CourseBuilder"));
                // An id of "0000" saves onto the builder created by the recurring check, whose id
                // is kept in session.
                Assert.Equal(id, (long)Save(app, "0000", "[]")["_intCourseBuilderId"]);
            }
        }
    }
}
