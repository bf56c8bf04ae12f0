/*
 * xUnit tests that drive CourseAdminController against a TestApp whose database is filled through
 * SQL. They check views, JSON answers written as text, and the rows that change. AppTest gives
 * each test its own TestApp, disposed after the test, plus helpers to set the request and create a
 * controller.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using Fenvoria.Controllers;
using Fenvoria.Model;
using Xunit;

namespace Fenvoria.Tests
{
	public abstract class AppTest : IDisposable
	{
		protected readonly TestApp app = new TestApp();
		public void Dispose() { app.Dispose(); }
		/// <summary>
		/// Sets the URL and query string before creating the controller, so each call sees its own
		/// form values.
		/// </summary>
		protected CourseAdminController C(string query = "") { app.Request("http://a/", query); return app.Controller(); }
		protected object Q(string sql) => app.Sql(sql);

		// The answer as the app writes it.
		protected static string Js(ActionResult r)
		{
			var w = new StringWriter();
			// Runs the action result against a response that writes to a StringWriter, so JSON
			// answers can be matched as text.
			r.ExecuteResult(new ControllerContext(new HttpContextWrapper(new HttpContext(HttpContext.Current.Request, new HttpResponse(w))), new System.Web.Routing.RouteData(), new CourseAdminController()));
			return w.ToString();
		}
	}

	public class AdminTests : AppTest
	{
		[Fact]
		public void OrdersAndPages()
		{
			Q("INSERT INTO GF_CourseInfo(COURSE_NAME) VALUES('Oak');INSERT INTO GF_Golfer(IsApprovedForOldCourse) VALUES(0);INSERT INTO GF_Category VALUES(1,'','Proshop',1,'');INSERT INTO GF_SubCategory VALUES(1,1,'','');" +
				"INSERT INTO GF_MenuItems VALUES(1,1,'Cap',0,'');INSERT INTO GF_OrderDetails VALUES(1,1,1,5,2);INSERT INTO GF_Order(GolferID,CourseID,GrandTotal,IsDelivered) VALUES(1,1,12.5,1)");
			var c = C();
			// The order list must show the bill, grand total, item, course name, paid state and
			// category type, in that order.
			Assert.Matches(@"10\.00.*\$12\.50.*Cap.*Oak.*Paid.*Proshop", string.Join("", ((AdminOrders)((ViewResult)c.AdminOrders()).Model).lstAllOrders));
			foreach (var page in new Func<ActionResult>[] { c.OrderDetail, c.AddCoupon, c.CreateCourse, c.DiceAndSpin, c.AdminSetting, c.AccountSetting, c.Reports, c.ImportHoles })
				Assert.IsType<ViewResult>(page());
			// An order whose golfer row does not exist makes the page show an error message.
			Q("INSERT INTO GF_Order(GolferID) VALUES(9)");
			Assert.Equal("The orders could not be loaded.", ((ViewResult)C().AdminOrders()).ViewBag.ErrorMessage);
		}

		[Fact]
		public async System.Threading.Tasks.Task CouponsAndValidity()
		{
			Q("INSERT INTO GF_PromoCode(CourseID,PromoCode,ExpiryDate) VALUES(1,'A1','2099-01-01'),(1,'B2','2000-01-01'),(1,'C3','2099-01-01');INSERT INTO GF_Order(PromoCodeId,IsPickup) VALUES(3,1)");
			var valid = "";
			for (var id = 1; id < 4; id++)
				valid += Js(await C().GetPromotion(new PromoCode { ID = id })).Contains("\"valid\":true");
			Assert.Equal("TrueFalseFalse", valid);
			await C().DeletePromotion(new PromoCode { EditID = 1 });
			var list = Js(await C().GetPromotions());
			Assert.True(list.Contains("C3") && !list.Contains("A1"));
		}

		[Fact]
		public void ProfilePartnerNumberAndDemoSite()
		{
			Q("INSERT INTO GF_Golfer(ID,cartieNo,IsOnline,IsApprovedForOldCourse) VALUES(1,NULL,0,0),(2,'5',0,0),(3,NULL,1,0)");
			Func<string, string> post = f => Js(C("golferID=" + f).EditGolferProfile().Result);
			Assert.Contains("numeric", post("1&firstName=X&cartieNumber=1a"));
			Assert.Contains("already", post("1&cartieNumber=5&city=Rome"));
			post("1&firstName=Cy&cartieNumber=7");
			post("3&cartieNumber=8");
			// One query joins golfer 1's saved fields, the history row count and golfer 3's
			// partner number, which stays empty.
			Assert.Equal("Cy7Rome4", Q("SELECT FirstName||cartieNo||City||(SELECT COUNT(*) FROM ClassHistory)||IFNULL((SELECT cartieNo FROM GF_Golfer WHERE ID=3),'') FROM GF_Golfer WHERE ID=1"));
			// With IsDemoSite on, a post no longer changes the golfer.
			app.Setting("IsDemoSite", "true");
			post("1&firstName=Demo");
			Assert.Equal("Cy", Q("SELECT FirstName FROM GF_Golfer WHERE ID=1"));
		}

		[Fact]
		public void ApproveTellsGolferTwiceDisableNot()
		{
			// No SMTP settings: the e-mail fails (logged), the message is written.
			Q("INSERT INTO GF_Golfer(IsApprovedForOldCourse) VALUES(0)");
			app.LogIn(5, 1);
			Assert.Contains("\"isapprv\":true", Js(C("golferID=1").DisableGolfer().Result));
			Assert.Contains("\"isapprv\":false", Js(C("golferID=1").DisableGolfer().Result));
			// The two calls turn approval on and then off, and only one message from user 5 to
			// golfer 1 is stored.
			Assert.Equal("-1|1", Q("SELECT IsApprovedForOldCourse||'|'||(SELECT COUNT(*) FROM GF_Messages WHERE MsgTo=1 AND MsgFrom=5 AND IsMessagesToGolfer) FROM GF_Golfer"));
		}

		[Fact]
		public void CommissionReportFailsOnSqliteAndLogs()
		{
			// A unique URL lets the test find this request's entry in the error log.
			var url = "http://a/" + Guid.NewGuid();
			app.Request(url, "");
			Assert.Null(app.Controller().TemporaryCommissionReport());
			Assert.Contains(url, File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/App_Data/ErrorLog.txt"));
		}
	}
}
