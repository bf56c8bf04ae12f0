using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Web.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Fenvoria.Controllers;
using Fenvoria.Models;

namespace Fenvoria.Tests
{
    /// <summary>
    /// A fresh database made from the schema file, and controllers with an HTTP context and a session.
    /// </summary>
    public class TestApp : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "fenvoria-" + Guid.NewGuid().ToString("N"));

        public readonly IHttpSessionState Session = new HttpSessionStateContainer("s", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

        static TestApp()
        {
            // EF reads the connection strings once: let it read them from App.config before the
            // web paths below turn Mono's configuration to the web's.
            using (var db = new FenvoriaEntities())
                db.Database.Connection.ToString();
            Settings = new NameValueCollection(ConfigurationManager.AppSettings);
        }

        /// <summary>App.config's settings, which the web configuration of a test does not read.</summary>
        private static readonly NameValueCollection Settings;

        private readonly NameValueCollection settings = new NameValueCollection(Settings);

        /// <summary>Sets an app setting for the code under test, from this request on.</summary>
        public void Setting(string key, string value)
        {
            settings[key] = value;
            foreach (NameValueCollection current in new[] { ConfigurationManager.AppSettings, WebConfigurationManager.AppSettings })
            {
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(current, false);
                foreach (string name in settings)
                    current[name] = settings[name];
            }
        }

        public TestApp()
        {
            Directory.CreateDirectory(Folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            // What an ASP.NET host sets: Mono's cookies and web configuration read them.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Folder);
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fenvoria.sql")));
            Request("http://127.0.0.1/CourseAdmin/Index", "");
        }

        /// <summary>Runs SQL on the test database and answers the first value of its result.</summary>
        public object Sql(string sql)
        {
            using (var cn = new SQLiteConnection("Data Source=" + Path.Combine(Folder, "Fenvoria.db")))
            {
                cn.Open();
                using (var cmd = new SQLiteCommand(sql, cn))
                    return cmd.ExecuteScalar();
            }
        }

        /// <summary>Starts a new request (keeping the session) with the given form or query.</summary>
        public HttpContext Request(string url, string form, HttpCookie cookie = null)
        {
            var request = new HttpRequest("", url, form);
            if (cookie != null)
                request.Cookies.Add(cookie);
            var context = new HttpContext(request, new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, Session);
            HttpContext.Current = context;
            Setting("TimeZone", settings["TimeZone"]);
            return context;
        }

        /// <summary>Logs a course user in the way a passed login does.</summary>
        public void LogIn(long userId, long courseId, string type = UserType.CourseAdmin)
        {
            LoginInfo.CreateLoginSession(LoginType.CourseAdmin, userId, courseId, "Course", "ann@example.com", "ann", "pwd", "Ann", "Lee", type, null, "", false, 0, "", false, "", "");
        }

        /// <summary>A controller bound to the current request, with form values as its value provider.</summary>
        public CourseAdminController Controller()
        {
            var controller = new CourseAdminController();
            var routeData = new RouteData();
            routeData.Values["controller"] = "CourseAdmin";
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), routeData, controller);
            controller.ValueProvider = new NameValueCollectionValueProvider(HttpContext.Current.Request.Params, null);
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, new RouteCollection());
            return controller;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
