/*
 * Exercises the course-details and course-settings saves of the course admin controller against a
 * seeded database. Each test seeds two courses and two admin users, logs in as user 1 under a
 * chosen course, posts a model, and then reads the page back through the parameterless
 * CoursesUpdate. The checks show three things: saves go to the logged-in course rather than the
 * posted ID, the messages carry over from the post to the next page load, and so does the open
 * section. For that reason the post must always come before the page read.
 */
using System.Linq;
using System.Web.Mvc;
using Fenvoria.Models;
using Xunit;

namespace Fenvoria.Tests
{
    public class CourseTests
    {
        /// <summary>
        /// Seeds courses 1 and 2 with one admin each, then logs in as user 1 under the given course
        /// ID. Passing 99 picks a course with no row, which is how the failure test reaches the
        /// save paths.
        /// </summary>
        static TestApp Start(long courseId)
        {
            var app = new TestApp();
            app.Sql("INSERT INTO GF_CourseInfo (ID, COURSE_NAME, COUNTY_NAME, Status, PartnershipStatus) VALUES (1, 'Old', 'Kent', 'A', 'N'), (2, 'Other', 'Essex', 'A', 'N');" +
                    "INSERT INTO GF_AdminUsers (ID, UserName, FirstName, LastName, CourseId, Status) VALUES (1, 'a', 'Ann', 'Lee', 1, 'A'), (2, 'b', 'Bob', 'Ray', 2, 'A');");
            app.LogIn(1, courseId);
            return app;
        }

        [Fact]
        public void DetailsSavedForTheLoggedInCourseAsPartner()
        {
            using (var app = Start(1))
            {
                var c = app.Controller();
                // The posted ID is 2 and the status is NonPartner, yet the checks expect row 1 to
                // change, with partner status 'P' and USER_ID 1, while row 2 stays as seeded.
                var r = (RedirectToRouteResult)c.CoursesUpdate(new GF_CourseInfo { ID = 2, COURSE_NAME = "New", COUNTY_NAME = "Surrey", PartnershipStatus = PartershipStatus.NonPartner, USER_ID = 1 });
                Assert.Equal("CoursesUpdate", r.RouteValues["action"]);
                Assert.Equal("New|Surrey|P|1", app.Sql("SELECT COURSE_NAME||'|'||COUNTY_NAME||'|'||PartnershipStatus||'|'||USER_ID FROM GF_CourseInfo WHERE ID = 1"));
                Assert.Equal("Other|N", app.Sql("SELECT COURSE_NAME||'|'||PartnershipStatus FROM GF_CourseInfo WHERE ID = 2"));

                var page = (ViewResult)c.CoursesUpdate();
                Assert.Equal("New", ((GF_CourseInfo)page.Model).COURSE_NAME);
                Assert.Equal("Course details submitted successfully.", page.ViewBag.coursedetMessage);
                // Only the admin bound to course 1 appears in the users list. The county list
                // holds the distinct county names across courses, sorted, after this save replaced
                // Kent with Surrey.
                Assert.Equal(new[] { "Ann Lee" }, ((SelectList)page.ViewBag.Users).Select(x => x.Text));
                Assert.Equal(new[] { "Essex", "Surrey" }, ((SelectList)page.ViewBag.county).Select(x => x.Value));
            }
        }

        [Fact]
        public void SettingsSavedAndSectionOpened()
        {
            using (var app = Start(1))
            {
                var c = app.Controller();
                // Only the setting fields land on course 1: its name stays 'Old' even though 'X'
                // was posted, and course 2 gets no settings.
                c.CourseSetting(new GF_CourseInfo { ID = 2, HOLE_CLOSE_MINS = 15, CANCELLATION = "24h", COURSE_NAME = "X" });
                Assert.Equal("15|24h|Old", app.Sql("SELECT HOLE_CLOSE_MINS||'|'||CANCELLATION||'|'||COURSE_NAME FROM GF_CourseInfo WHERE ID = 1"));
                Assert.Equal("", app.Sql("SELECT IFNULL(HOLE_CLOSE_MINS, '') FROM GF_CourseInfo WHERE ID = 2"));
                var page = (ViewResult)c.CoursesUpdate();
                Assert.Equal("coursesetting", page.ViewBag.ActiveDive);
                Assert.Equal("Course Setting saved successfully.", page.ViewBag.courseSettings);
                // A settings save leaves the details message as an empty string, not null.
                Assert.Equal("", page.ViewBag.coursedetMessage);
            }
        }

        [Fact]
        public void FailedSaveLeavesMessagesEmpty()
        {
            using (var app = Start(99))
            {
                var c = app.Controller();
                c.CoursesUpdate(new GF_CourseInfo { COURSE_NAME = "New" });
                c.CourseSetting(new GF_CourseInfo { HOLE_CLOSE_MINS = 5 });
                var page = (ViewResult)c.CoursesUpdate();
                // With no course row for ID 99 the page has no model and neither message is set,
                // yet the settings section is still the one opened.
                Assert.Null(page.Model);
                Assert.Equal("", page.ViewBag.coursedetMessage);
                Assert.Equal("", page.ViewBag.courseSettings);
                Assert.Equal("coursesetting", page.ViewBag.ActiveDive);
                Assert.Equal(0L, app.Sql("SELECT COUNT(*) FROM GF_CourseInfo WHERE COURSE_NAME = 'New' OR HOLE_CLOSE_MINS = 5"));
            }
        }
    }
}
