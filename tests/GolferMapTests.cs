/*
 * Drives the map, hole-timing, idle-logout and messaging actions of the course admin controller
 * over one seed built by Course(). The seed gives course 1 five golfers with different activity
 * ages: one has no coordinates and one is inactive. It also adds a golfer on course 2 and a hole
 * history whose start times decide each golfer's pin type and round state. Most tests call an
 * action and read its JsonResult back through Data. The last test starts a python3 process on a
 * free local port and points GOLFER_API_SERVICE at it before sending a message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class GolferMapTests
    {
        /// <summary>
        /// Turns an action's JsonResult payload into a JObject; the cast throws if the action
        /// returned any other result type.
        /// </summary>
        static JObject Data(ActionResult r) => JObject.FromObject(((JsonResult)r).Data);

        static TestApp Course()
        {
            var app = new TestApp();
            // Ed has null coordinates and Flo belongs to course 2, so neither shows on the course
            // 1 map. Ann's only hole time is two days old.
            app.Sql("INSERT INTO GF_Golfer (CourseID, FirstName, LastName, IsOnline, LastActivity, Latitude, Longitude, IsApprovedForOldCourse, Status) VALUES " +
                "(1, 'Ann', 'Lee', 1, datetime(), '40', '-75', 0, 'A'), (1, 'Bob', 'Ray', 1, datetime('now','-10 minutes'), '40', '-75', 0, 'A')," +
                "(1, 'Cy', 'Orr', 0, datetime('now','-16 minutes'), '40', '-75', 0, 'I'), (1, 'Di', 'Red', 1, datetime('now','-25 minutes'), '40', '-75', 0, 'A')," +
                "(1, 'Ed', 'No', 1, datetime(), NULL, NULL, 0, 'A'), (2, 'Flo', 'Out', 1, datetime('now','-30 minutes'), '1', '1', 0, 'A');" +
                "INSERT INTO GF_GolferHoleTime (GolferID, CourseID, HoleNumber, Tee, StartTime) VALUES (2, 1, 1, 'Blue', datetime('now','-30 minutes')), (2, 1, 2, 'Blue', datetime('now','-12 minutes'))," +
                "(3, 1, 5, 'Red', datetime('now','-20 minutes')), (4, 1, 7, 'Red', datetime('now','-40 minutes')), (1, 1, 9, 'Red', datetime('now','-2 days'));");
            app.Request("http://127.0.0.1/CourseAdmin/ViewGolfersOnMap", "");
            app.LogIn(1, 1);
            return app;
        }

        [Fact]
        public void MapPinsHolesAndGrid()
        {
            using (var app = Course())
            {
                // The view passes the pins as a JSON string in ViewBag.viewEmployee, whose golfers
                // array carries Name and type. Ed, without coordinates, is left out, and each of
                // the other four gets a different type.
                var pins = JObject.Parse((string)((ViewResult)app.Controller().ViewGolfersOnMap()).ViewBag.viewEmployee)["golfers"].Select(g => g["Name"] + ":" + g["type"]);
                Assert.Equal("AnnLee:blue,BobRay:green,CyOrr:orange,DiRed:red", string.Join(",", pins));

                // Of the two admins added, only the one of type 'K' joins the refreshed pins,
                // labelled by first name and type.
                app.Sql("INSERT INTO GF_AdminUsers (UserName, FirstName, CourseId, IsOnline, Status, Type) VALUES ('ann', 'Ann', 1, 1, 'A', 'CA'), ('kit', 'Kit', 1, 1, 'A', 'K')");
                var refreshed = JObject.Parse((string)Data(app.Controller().RefreshGolfersOnMap())["golfers"])["golfers"].Select(g => g["Name"] + ":" + g["type"]);
                Assert.Equal("AnnLee:blue,BobRay:green,CyOrr:orange,DiRed:red,Kit:K", string.Join(",", refreshed));
                // Markup in a name comes back HTML-encoded at the start of the pin title.
                // golferLength counts all five pins, Kit included.
                app.Sql("UPDATE GF_Golfer SET FirstName = 'A<b>' WHERE ID = 1");
                var marked = Data(app.Controller().RefreshGolfersOnMap());
                Assert.Equal(5, (int)marked["golferLength"]);
                Assert.StartsWith("A&lt;b&gt; Lee<br>", (string)JObject.Parse((string)marked["golfers"])["golfers"][0]["Title"]);

                // Builder 3 is course 1's layout with coordinate type 'O'. Its one hole row comes
                // back as detail 'Hole Number: 1' with drag item type 'Tee' for the stored 'T'.
                app.Sql("INSERT INTO GF_CourseBuilder (ID, CourseID, CoordinateType) VALUES (3, 1, 'O'); INSERT INTO GF_CourseBuilderHolesDetail (CourseBuilderID, HoleNumber, DragItemType) VALUES (3, 1, 'T')");
                var hole = Data(app.Controller().GetCourseHoleDetails())["golfers"].Single();
                Assert.Equal("Hole Number: 1 Tee", hole["detail"] + " " + hole["dragItemType"]);

                // Sorting by Admin_Name descending, three rows per page, gives 4 records. Ed, who
                // would sort first, is not among them.
                var grid = Data(app.Controller().GetGophieViewList("", "Admin_Name", "desc", 1, 3));
                Assert.Equal(4, (int)grid["records"]);
                Assert.Equal(new[] { "Di Red", "Cy Orr", "Bob Ray" }, grid["golfers"].Select(g => (string)g["Admin_Name"]));
                // The EID from a grid row opens that golfer's order list, whose ViewBag.Golfer
                // holds the full name.
                Assert.Equal("Di Red", ((ViewResult)app.Controller().OrderListByGolfer((string)grid["golfers"][0]["EID"])).ViewBag.Golfer);
            }
        }

        [Fact]
        public void HoleInformationRules()
        {
            using (var app = Course())
            {
                // Golfer 1's only hole time is two days old, which counts as no round started.
                // Hole, time and tee stay empty and the holes dictionary has no entries.
                CommonFunctions.GetGolferHoleInformation(1, 1, out var hole, out var time, out var idle, out var total, out var holes, out var status, out var tee);
                Assert.Equal("No round started yet.||||0", string.Join("|", status, hole, time, tee, holes.Count));

                CommonFunctions.GetGolferHoleInformation(1, 2, out hole, out time, out idle, out total, out holes, out status, out tee);
                // Golfer 2 started hole 1 thirty minutes ago and hole 2 twelve minutes ago. The
                // current hole is therefore 2, the time on it starts '12:' and the round total
                // '30:'. Idle is 10 from the seeded last activity, and hole 1 is '18:00', the 30
                // minus 12 minute gap between the two starts.
                Assert.Equal("Round in progress.|2|12:|30:|Blue|10|18:00", string.Join("|", status, hole, time.Remove(3), total.Remove(3), tee, idle, holes["1"]));
            }
        }

        [Fact]
        public void IdleLogout()
        {
            using (var app = Course())
            {
                // Adds two course 1 admins, one idle for twenty minutes and one active now, plus
                // an admin on course 2 who has been idle twenty minutes.
                app.Sql("INSERT INTO GF_AdminUsers (UserName, CourseId, IsOnline, LastActivity) VALUES ('k', 1, 1, datetime('now','-20 minutes')), ('r', 1, 1, datetime()), ('o', 2, 1, datetime('now','-20 minutes'))");
                app.Controller().CheckIdealUsers();
                // Afterwards golfers 3 and 4 are offline. Cy was seeded offline and Di's 25 idle
                // minutes pass the cut, while Bob at 10 minutes stays online. Flo on course 2 also
                // stays online, as does admin 'o', so the logout only touches course 1.
                Assert.Equal("3,4", app.Sql("SELECT group_concat(ID) FROM GF_Golfer WHERE IsOnline = 0"));
                Assert.Equal("k", app.Sql("SELECT group_concat(UserName) FROM GF_AdminUsers WHERE IsOnline = 0"));
            }
        }

        [Fact]
        public void MessageCenter()
        {
            using (var app = Course())
            {
                Assert.IsType<ViewResult>(app.Controller().MessagingCenterList());
                // Lists golfer names in ascending order for a type and status filter. Empty
                // filters give the online golfers of course 1, 'Offline' the offline ones, and
                // 'All' with status 'I' the inactive ones.
                Func<string, string, string> names = (t, s) => string.Join(",", Data(app.Controller().GetOnlineGolferList("", t, s, "Name", "asc", 1, 10))["rows"].Select(r => (string)r["Name"]));
                Assert.Equal("Ann Lee,Bob Ray,Di Red,Ed No", names("", ""));
                Assert.Equal("Cy Orr", names("Offline", ""));
                Assert.Equal("Cy Orr", names("All", "I"));
            }
        }

        [Fact]
        public void StandInMessageIsListed()
        {
            // Walks up parent folders from the test output folder until one contains the stubs
            // directory that holds golfer_api.py.
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(root + "/stubs"))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Binding to port 0 lets the OS pick a free port. The port is read and then released
            // so the python process can listen on it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var app = Course())
            using (var stub = Process.Start(new ProcessStartInfo("python3", $"{root}/stubs/golfer_api.py {app.Folder}/Fenvoria.db {port}") { UseShellExecute = false }))
            {
                try
                {
                    // Points the golfer API base address at the local process. It is cleared in
                    // finally so no later test sees it.
                    Environment.SetEnvironmentVariable("GOLFER_API_SERVICE", $"http://127.0.0.1:{port}/");
                    // Tries a connection up to fifty times, 100 ms apart, so the first API call
                    // does not race the process start-up.
                    for (int i = 0; i < 50; i++)
                        try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
                    // Sends 'Tee off at 9' to golfers 2 and 3, and the count below finds two
                    // golfer-bound message rows.
                    Assert.True((bool)Data(app.Controller().GetGolferData("1", "2,3", "Tee off at 9", "0", "1"))["status"]);
                    // Reading the chat_3 thread yields that single message on one page.
                    var list = Data(app.Controller().GetGolferMessages("chat_3", "1", ""));
                    Assert.Equal("Tee off at 9|1", list["Items"].Single()["Message"] + "|" + list["totalPages"]);
                    Assert.Equal(2L, app.Sql("SELECT count(*) FROM GF_Messages WHERE IsMessagesToGolfer"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GOLFER_API_SERVICE", null);
                    stub.Kill();
                }
            }
        }
    }
}
