using System;
using System.Web.Mvc;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Routing;
using Fenvoria.Controllers;
using Fenvoria.Models;
using Xunit;

namespace Fenvoria.Tests
{
    public class ImportTests
    {
        const string U = "http://127.0.0.1/CourseAdmin/";
        // TestApp's request switches Mono's configuration to an empty web one: back to the test's App.config.
        static TestApp App()
        {
            var app = new TestApp();
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            return app;
        }

        static string Js(object r)
        {
            var w = new StringWriter();
            var ctx = new HttpContextWrapper(new HttpContext(HttpContext.Current.Request, new HttpResponse(w)));
            ((r as ActionResult) ?? new JsonResult { Data = r, JsonRequestBehavior = JsonRequestBehavior.AllowGet }).ExecuteResult(new ControllerContext(ctx, new RouteData(), new CourseAdminController()));
            return w.ToString();
        }

        [Fact]
        public void ImportHoleInsertsThenUpdatesAndListsHoles()
        {
            using (var app = App())
            {
                app.Controller().importHole(new GF_CourseBuilderHolesDetail { CourseBuilderID = 1, HoleNumber = 3, Par = 4 });
                app.Controller().importHole(new GF_CourseBuilderHolesDetail { CourseBuilderID = 1, HoleNumber = 3, Par = 5, Title = "Lake" });
                Assert.Equal("1|5|Lake", app.Sql("SELECT COUNT(*)||'|'||MAX(Par)||'|'||MAX(Title) FROM GF_CourseBuilderHolesDetail"));
                Assert.Contains("\"holeNo\":3", Js(app.Controller().importSubEditHoles(1, 1)));
                Assert.Contains("\"Par\":5", Js(app.Controller().importSubCourseRecDates(1, 1)));
            }
        }

        [Fact]
        public void SubCourseIsMadeAndUndone()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_CourseInfo(ID,MAIN_COURSE_ID) VALUES(2,1)");
                var d = new DateTime(2026, 5, 1);
                app.Controller().importSubCourse(2, "North", 7, d, d, d, d, d, d, d, d);
                Assert.Equal("North|7", app.Sql("SELECT SUB_COURSE_TYPE||'|'||SUB_COURSE_BUILDER_ID FROM GF_CourseInfo"));
                app.Controller().deleteSubCourse(0, 1, "North");
                Assert.Equal(DBNull.Value, app.Sql("SELECT COALESCE(MAIN_COURSE_ID,SUB_COURSE_TYPE) FROM GF_CourseInfo"));
            }
        }

        [Fact]
        public void HistoryEditsDatesAndApproveToggle()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_CourseBuilderHolesDetail(ID,CourseBuilderID) VALUES(1,1);INSERT INTO GF_CourseInfo(ID,IS_IMPORTED) VALUES(1,0);" +
                    "INSERT INTO GF_CourseBuilderExtraPackageInfo(ID) VALUES(1);INSERT INTO GF_PartTime_MemberClosePolicy(ID) VALUES(1)");
                app.Request(U + "editHoleHistory", "DateRegularStart=03/15/2026 08:30&DateRegularEnd=2026-03-16");
                app.Controller().editHoleHistory(new GF_CourseBuilderHolesDetail { ID = 1, CourseBuilderID = 1, Par = 3 });
                Assert.Equal("2026-03-15 08:30:00|3", app.Sql("SELECT DateRegularStart||'|'||Par FROM GF_CourseBuilderHolesDetail"));
                Assert.Equal(DBNull.Value, app.Sql("SELECT DateRegularEnd FROM GF_CourseBuilderHolesDetail"));
                app.Controller().editCourseInfoHistory(new Fenvoria.Model.CourseDetail { ID = 1, COURSE_NAME = "Elm" });
                app.Controller().editPackageHistory(new GF_CourseBuilderExtraPackageInfo { ID = 1, PackageTitle = "Duo", MaxPlayer = 2 });
                app.Controller().editParMemberHistory(new GF_PartTime_MemberClosePolicy { ID = 1, StartTime = "07:00" });
                Assert.Equal("Elm|Duo|07:00", app.Sql("SELECT COURSE_NAME||'|'||PackageTitle||'|'||StartTime FROM GF_CourseInfo,GF_CourseBuilderExtraPackageInfo,GF_PartTime_MemberClosePolicy"));
                app.Controller().Approvedunapproved(1);
                Assert.Equal(1L, app.Sql("SELECT IS_IMPORTED FROM GF_CourseInfo"));
                app.Controller().Approvedunapproved(1);
                Assert.Equal(0L, app.Sql("SELECT IS_IMPORTED FROM GF_CourseInfo"));
                Assert.Contains("\"courseID\":1", Js(app.Controller().publishPartMemberPolicy(1)));
            }
        }

        [Fact]
        public void HistoriesAndRefundsArePagedAndEdited()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_Golfer(ID,FirstName,IsApprovedForOldCourse) VALUES(1,'Bo',0);INSERT INTO GF_CourseFoodItem(ID,CourseID) VALUES(1,1);" +
                    "INSERT INTO GF_MenuItems(ID,SubCategoryID) VALUES(1,1);INSERT INTO GF_CourseFoodItemDetail(CourseFoodItemID,MenuItemID) VALUES(1,1);INSERT INTO GF_OrderDetails(OrderID,MenuItemID) VALUES(20,1);" +
                    "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<60) INSERT INTO GF_CourseBuilder(CourseID,Title,USER_ID) SELECT 1,'B'||i,1 FROM n;" +
                    "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<20) INSERT INTO GF_Order(ID,GolferID,CreatedDate) SELECT i,1,'2026-01-01 10:00:00' FROM n;" +
                    "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<20) INSERT INTO GF_RefundRequest(OrderId,CourseFeeAmt) SELECT i,i FROM n");
                Func<int, int, string> page = (size, n) => Js(size == 50 ? app.Controller().AddMoreHistories(null, n) : app.Controller().AddMoreRefundsHistory(60, n));
                Assert.Equal(50, app.Controller().GetEditCourseHistory(null).lstHistory.Count);
                Assert.DoesNotContain("\"B10\"", page(50, 1));
                Assert.Contains("\"B10\"", page(50, 2));
                Assert.Equal(15, app.Controller().GetRefund(null).lstRefunds.Count);
                Assert.DoesNotContain("\"CourseFeeAmt\":5,", page(15, 1));
                Assert.Contains("\"CourseFeeAmt\":5,", page(15, 2));
                Assert.Contains("1767265200000", page(15, 1));
                app.Controller().editHistoryRefund(new GF_RefundRequest { ID = 1, CourseFeeAmt = 9, DiscountAmt = 1 });
                Assert.Equal("9|1", app.Sql("SELECT CourseFeeAmt||'|'||DiscountAmt FROM GF_RefundRequest WHERE ID=1"));
            }
        }
    }
}
