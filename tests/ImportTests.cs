/*
 * Checks the course import, sub-course and history-editing actions of the controller through the
 * AppTest base. There, C builds a controller, optionally from a form string; Q runs SQL and
 * returns a scalar; and Js renders an action's result as JSON text. Each test writes through the
 * actions and then reads the rows back with SQL, so what is asserted is what reached the database.
 */
using System;
using Fenvoria.Models;
using Xunit;

namespace Fenvoria.Tests
{
	public class ImportTests : AppTest
	{
		[Fact]
		public void ImportHoleInsertsThenUpdates()
		{
			// Saving hole 3 of builder 1 twice, with Par 4 and then 5, leaves one row holding 5. A
			// second save of the same builder and hole updates the row rather than inserting
			// another.
			for (var par = 4; par < 6; par++)
				C().importHole(new GF_CourseBuilderHolesDetail { CourseBuilderID = 1, HoleNumber = 3, Par = par });
			Assert.Equal("1|5", Q("SELECT COUNT(*)||'|'||MAX(Par) FROM GF_CourseBuilderHolesDetail"));
			Assert.Contains("\"holeNo\":3", Js(C().importSubEditHoles(1, 1)));
			// The record dates come back as nested arrays whose values are in the '\/Date(' JSON
			// date form.
			Assert.StartsWith("[[\"\\/Date(", Js(C().importSubCourseRecDates(1, 1)));
		}

		[Fact]
		public void SubCourseMadeAndUndone()
		{
			Q("INSERT INTO GF_CourseInfo(ID,MAIN_COURSE_ID) VALUES(2,1)");
			var d = DateTime.Today;
			// Makes course 2 a sub course of type 'N' on builder 7. deleteSubCourse then clears
			// both MAIN_COURSE_ID and SUB_COURSE_TYPE, so the COALESCE yields DBNull.
			C().importSubCourse(2, "N", 7, d, d, d, d, d, d, d, d);
			Assert.Equal("N7", Q("SELECT SUB_COURSE_TYPE||SUB_COURSE_BUILDER_ID FROM GF_CourseInfo"));
			C().deleteSubCourse(0, 1, "N");
			Assert.Equal(DBNull.Value, Q("SELECT COALESCE(MAIN_COURSE_ID,SUB_COURSE_TYPE) FROM GF_CourseInfo"));
		}

		[Fact]
		public void HistoryEditsDatesAndApproveToggle()
		{
			Q("INSERT INTO GF_CourseBuilderHolesDetail(ID,CourseBuilderID) VALUES(1,1);INSERT INTO GF_CourseInfo(ID,IS_IMPORTED,USER_ID) VALUES(1,0,7);INSERT INTO GF_CourseBuilderExtraPackageInfo(ID) VALUES(1);INSERT INTO GF_PartTime_MemberClosePolicy(ID) VALUES(1)");
			// The dates arrive as form values rather than model fields. The month-first start is
			// stored as '2026-03-15 08:30:00', while DateRegularEnd comes back empty.
			C("DateRegularStart=03/15/2026 08:30&DateRegularEnd=2026-03-16").editHoleHistory(new GF_CourseBuilderHolesDetail { ID = 1, Par = 3 });
			C("HoleFirstArrivalTime=1/2/2027 07:00").editCourseInfoHistory(new Fenvoria.Model.CourseDetail { ID = 1, COURSE_NAME = "E" });
			C().editPackageHistory(new GF_CourseBuilderExtraPackageInfo { ID = 1, PackageTitle = "D" });
			C().editParMemberHistory(new GF_PartTime_MemberClosePolicy { ID = 1, StartTime = "7" });
			// The cross join of four one-row tables puts every edited field into one string.
			// USER_ID keeps the seeded 7 after the course info edit.
			Assert.Equal("2026-03-15 08:30:00|3|E72027-01-02 07:00:00D7", Q("SELECT DateRegularStart||'|'||Par||'|'||IFNULL(DateRegularEnd,'')||COURSE_NAME||USER_ID||HOLE_FIRST_ARRIVAL_TIME||PackageTitle||StartTime FROM GF_CourseBuilderHolesDetail,GF_CourseInfo,GF_CourseBuilderExtraPackageInfo,GF_PartTime_MemberClosePolicy"));
			var toggled = "";
			// Each call flips IS_IMPORTED, which is read after every call: the seeded 0 becomes 1
			// and then 0 again.
			for (var i = 0; i < 2; i++, toggled += Q("SELECT IS_IMPORTED FROM GF_CourseInfo"))
				C().Approvedunapproved(1);
			Assert.Equal("10", toggled);
			Assert.Contains("\"courseID\":1", Js(C().publishPartMemberPolicy(1)));
		}

		[Fact]
		public void HistoriesAndRefundsPagedAndEdited()
		{
			const string n = "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<60) INSERT INTO ";
			// Order 20 holds an item of a course's food list: a cycle of navigations for the serializer.
			Q("INSERT INTO GF_MenuItems VALUES(1,1,'',0,'');INSERT INTO GF_CourseFoodItemDetail(CourseFoodItemID,MenuItemID) VALUES(1,1);INSERT INTO GF_OrderDetails VALUES(1,20,1,0,0);" +
				n + "GF_CourseBuilder(CourseID,Title) SELECT 1,'B'||i FROM n;" + n + "GF_Order(ID,CreatedDate) SELECT i,'2026-01-01 10:00' FROM n;" + n + "GF_RefundRequest(OrderId,CourseFeeAmt) SELECT i,i FROM n WHERE i<21");
			// Sixty builders are seeded and the first load returns 50. B10 appears only on page 2
			// of AddMoreHistories, not on page 1.
			Assert.Equal(50, C().GetEditCourseHistory(null).lstHistory.Count);
			Assert.DoesNotContain("\"B10\"", Js(C().AddMoreHistories(null, 1)));
			Assert.Contains("\"B10\"", Js(C().AddMoreHistories(null, 2)));
			// With 60 as the first argument, page 1 lacks the refund whose fee is 5, which page 2
			// with a null argument does hold. Created dates are rendered in millisecond JSON form.
			var page = Js(C().AddMoreRefundsHistory(60, 1));
			Assert.DoesNotContain("\"CourseFeeAmt\":5,", page);
			Assert.Contains("(1767265200000)", page);
			Assert.Contains("\"CourseFeeAmt\":5,", Js(C().AddMoreRefundsHistory(null, 2)));
			// The edit sets refund 1's fee to 9; SQLite returns the true comparison as 1.
			C().editHistoryRefund(new GF_RefundRequest { ID = 1, CourseFeeAmt = 9 });
			Assert.Equal(1L, Q("SELECT CourseFeeAmt=9 FROM GF_RefundRequest WHERE ID=1"));
		}
	}
}
