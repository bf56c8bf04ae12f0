using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web;
using System.Web.Routing;
using Fenvoria.Controllers;
using Fenvoria.Model;
using Xunit;

namespace Fenvoria.Tests
{
    public class AdminTests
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
        public void OrdersReportAndPages()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_CourseInfo(ID,COURSE_NAME) VALUES(1,'Oak');INSERT INTO GF_Golfer(ID,FirstName,LastName,IsApprovedForOldCourse) VALUES(1,'Bo','Li',0);" +
                    "INSERT INTO GF_Category(ID,Type) VALUES(1,'Proshop');INSERT INTO GF_SubCategory(ID,CategoryID) VALUES(1,1);INSERT INTO GF_MenuItems(ID,SubCategoryID,Name) VALUES(1,1,'Cap');" +
                    "INSERT INTO GF_Order(ID,GolferID,CourseID,OrderDate,PaymentType,GrandTotal,IsDelivered) VALUES(1,1,1,'2026-01-02 10:00:00','1',12.5,1);" +
                    "INSERT INTO GF_OrderDetails(OrderID,MenuItemID,UnitPrice,Quantity) VALUES(1,1,5,2)");
                var json = Js(((AdminOrders)((ViewResult)app.Controller().AdminOrders()).Model).lstAllOrders);
                foreach (var s in new[] { "\"Name\":\"Bo Li\"", "\"ItemTotal\":\"10.00\"", "$12.50", "Paid", "\"OrderFrom\":\"Proshop\"", "\"Course\":\"Oak\"", "Cap" })
                    Assert.Contains(s, json);
                var c = app.Controller();
                foreach (var page in new Func<ActionResult>[] { c.OrderDetail, c.AddCoupon, c.CreateCourse, c.DiceAndSpin, c.AdminSetting, c.AccountSetting, c.Reports, c.ImportHoles })
                    Assert.IsType<ViewResult>(page());
            }
        }

        [Fact]
        public void CouponsListReadValidityAndDelete()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_CourseInfo(ID,COURSE_NAME) VALUES(1,'Oak');" +
                    "INSERT INTO GF_PromoCode(ID,CourseID,PromoCode,Name,ExpiryDate) VALUES(1,1,'A1','Spring','2099-01-01'),(2,1,'B2','Old','2000-01-01'),(3,1,'C3','Used','2099-01-01');" +
                    "INSERT INTO GF_Order(PromoCodeId,IsPickup) VALUES(3,1)");
                Assert.Contains("\"Code\":\"C3\"", Js(app.Controller().GetPromotions().Result));
                Func<long, string> read = id => Js(app.Controller().GetPromotion(new PromoCode { ID = id }).Result);
                Assert.Contains("\"valid\":true", read(1));
                Assert.Contains("\"courseName\":\"Oak\"", read(1));
                Assert.Contains("\"valid\":false", read(2));
                Assert.Contains("\"valid\":false", read(3));
                app.Controller().DeletePromotion(new PromoCode { EditID = 1 }).Wait();
                Assert.DoesNotContain("A1", Js(app.Controller().GetPromotions().Result));
            }
        }

        [Fact]
        public void GolferProfilePartnerNumberRulesAndDemoSite()
        {
            using (var app = App())
            {
                app.Sql("INSERT INTO GF_Golfer(ID,FirstName,cartieNo,IsOnline,IsApprovedForOldCourse) VALUES(1,'Bo',NULL,0,0),(2,'Al','555',0,0),(3,'On',NULL,1,0)");
                Func<string, string> post = f => { app.Request(U + "EditGolferProfile", f); return Js(app.Controller().EditGolferProfile().Result); };
                Assert.Contains("numeric", post("golferID=1&firstName=X&cartieNumber=12a"));
                Assert.Contains("already registered", post("golferID=1&cartieNumber=555&city=Rome"));
                Assert.Contains("saved", post("golferID=1&firstName=Cy&cartieNumber=777"));
                post("golferID=3&cartieNumber=888");
                Assert.Equal("Cy|777|Rome", app.Sql("SELECT FirstName||'|'||cartieNo||'|'||City FROM GF_Golfer WHERE ID=1"));
                Assert.Equal(DBNull.Value, app.Sql("SELECT cartieNo FROM GF_Golfer WHERE ID=3"));
                Assert.Equal(4L, app.Sql("SELECT COUNT(*) FROM ClassHistory WHERE Type='EDIT_ADMIN_GOLFER_PROFILE'"));
                var settings = ConfigurationManager.AppSettings;
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
                settings.Set("IsDemoSite", "true");System.IO.File.WriteAllText("/tmp/g/same.txt", ReferenceEquals(settings, ConfigurationManager.AppSettings) + " " + ConfigurationManager.AppSettings["IsDemoSite"]);
                try { Assert.DoesNotContain("\"flag\":true", post("golferID=1&firstName=Demo")); }
                finally { settings.Set("IsDemoSite", "false"); }
                Assert.Equal("Cy", app.Sql("SELECT FirstName FROM GF_Golfer WHERE ID=1"));
            }
        }

        [Fact]
        public void ApproveSendsMailAndMessageDisableSendsNothing()
        {
            using (var app = App())
            {
                var sink = new TcpListener(IPAddress.Loopback, 0);
                sink.Start();
                var mail = Task.Run(() => Smtp(sink.AcceptTcpClient()));
                app.Sql("INSERT INTO GF_Golfer(ID,CourseID,Email,IsApprovedForOldCourse) VALUES(1,1,'bo@example.com',0);" +
                    "INSERT INTO GF_SMTPSettings(CourseID,FromEmail,SMTPHost,SMTPPort,EnableSsl,EnableTls) VALUES(1,'c@example.com','127.0.0.1'," + ((IPEndPoint)sink.LocalEndpoint).Port + ",0,0)");
                app.LogIn(5, 1);
                app.Request(U + "DisableGolfer", "golferID=1");
                Assert.Contains("\"isapprv\":true", Js(app.Controller().DisableGolfer().Result));
                Assert.True(mail.Wait(10000));
                Assert.Contains("RCPT TO:<bo@example.com>", mail.Result);
                Assert.Equal(1L, app.Sql("SELECT COUNT(*) FROM GF_Messages WHERE MsgTo=1 AND MsgFrom=5 AND IsMessagesToGolfer=1"));
                app.Request(U + "DisableGolfer", "golferID=1");
                Assert.Contains("\"isapprv\":false", Js(app.Controller().DisableGolfer().Result));
                Assert.Equal(-1L, app.Sql("SELECT IsApprovedForOldCourse FROM GF_Golfer"));
                Assert.Equal(1L, app.Sql("SELECT COUNT(*) FROM GF_Messages"));
                sink.Stop();
            }
        }

        static string Smtp(TcpClient client)
        {
            var log = new StringBuilder();
            using (client)
            {
                var r = new StreamReader(client.GetStream());
                var w = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                w.WriteLine("220 sink");
                for (string l; (l = r.ReadLine()) != null && !l.StartsWith("QUIT"); log.AppendLine(l))
                    w.WriteLine(l == "DATA" ? "354 go" : l.StartsWith("EHLO") ? "250 sink" : "250 ok");
                w.WriteLine("221 bye");
            }
            return log.ToString();
        }

        [Fact]
        public void CommissionReportFailsOnSqliteAndLogs()
        {
            using (var app = App())
            {
                var url = U + "TemporaryCommissionReport?t=" + Guid.NewGuid();
                app.Request(url, "");
                Assert.Null(app.Controller().TemporaryCommissionReport());
                Assert.Contains(url, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "ErrorLog.txt")));
            }
        }
    }
}
