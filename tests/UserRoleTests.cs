/*
 * Tests the role and user admin actions of CourseAdminController through TestApp: adding and
 * duplicate checks, paged JSON grids, status changes and soft deletes, per-role module rights, and
 * guards on destructive actions. Several values are often joined into one string so that a single
 * assert covers them. Status reads the Status column straight from a table, and Upload replaces
 * the HTTP context so that a save sees a posted file.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Fenvoria.Controllers;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class UserRoleTests
    {
        /// <summary>
        /// The data is serialized to a JObject so that a JSON path such as "rows[0].cell[1]" can be
        /// selected. A path that matches nothing makes ToString throw.
        /// </summary>
        static string J(ActionResult r, string path) { return JObject.FromObject(((JsonResult)r).Data).SelectToken(path).ToString(); }

        [Fact]
        public void Roles()
        {
            using (var app = new TestApp())
            {
                app.LogIn(1, 1);
                var c = app.Controller();
                // A new role form starts out active.
                Assert.True(((GF_Roles)((ViewResult)c.RoleAddEdit("")).Model).Active);
                c.RoleAddEdit(null, new GF_Roles { Name = "A" }, null);
                Assert.Equal("Role added successfully.", c.TempData["Message"]);
                c.RoleAddEdit(null, new GF_Roles { Name = "A" }, null);
                Assert.Equal("Role name already exists.", c.ViewBag.ErrorMessage);
                // Inserts R0..R10 with 1 in the third column and eleven "X" rows with 2. The grid
                // counts 12 records, which are role A plus R0..R10, so the rows with 2 there are
                // left out.
                for (int i = 0; i < 11; i++) app.Sql("INSERT INTO GF_Roles VALUES (null, 'R" + i + "', 1, 'A', null), (null, 'X', 2, 'A', null)");
                var g = c.GetRoleList("", "Name", "desc", 3, 5);
                // Sorted by name descending, the order is R9..R2, R10, R1, R0, A. Twelve records
                // at five per page give 3 pages, and page 3 starts with R0. Searching "R1" matches
                // R1 and R10, which gives 2.
                Assert.Equal("3 12 R0 2", J(g, "total") + " " + J(g, "records") + " " + J(g, "rows[0].cell[1]") + " " + J(c.GetRoleList("R1", null, null, 1, 9), "records"));
                // Deleting with null returns id "select" instead of deleting anything. Deleting
                // role 1 sets its status to D and leaves the row in place.
                Assert.Equal("success I select success D", J(c.UpdateRoleStatus(1, false), "result") + " " + Status(app, "Roles", 1) + " " +
                    J(c.DeleteRoles(null), "id") + " " + J(c.DeleteRoles(new long[] { 1 }), "result") + " " + Status(app, "Roles", 1));
            }
        }

        [Fact]
        public void Users()
        {
            using (var app = new TestApp())
            {
                // User 1 is super admin "sa" and user 2 is "ann" (CA), both in course 1. User 3
                // has type K in course 2.
                app.Sql("INSERT INTO GF_AdminUsers (UserName, Type, CourseId, Status) VALUES ('sa','SA',1,'A'), ('ann','CA',1,'A'), ('x','K',2,'A');" +
                    "INSERT INTO GF_Roles VALUES (1, 'Cook', 1, 'A', null)");
                app.LogIn(2, 1);
                var c = app.Controller();
                var m = (GF_AdminUsers)((ViewResult)c.UserAddEdit("")).Model;
                // A new user form takes type CA and course 1 from the logged-in user.
                Assert.Equal("CA 1", m.Type + " " + m.CourseId);
                var kit = new GF_AdminUsers { UserName = "kit", Password = "p", FirstName = "K", LastName = "L", Email = "k@x", Type = "K", RoleId = 1, Active = true };
                Assert.IsType<RedirectToRouteResult>(c.UserAddEdit("", kit));
                c.UserAddEdit("", kit);
                Assert.Equal("User name already exists.", c.ViewBag.ErrorMessage);
                kit.UserName = "sa";
                // Editing user 1 under its own name "sa" is not a duplicate. This also gives sa
                // role 1, which is why the grid below shows "Cook".
                c.UserAddEdit(CommonFunctions.EncryptUrlParam(1), kit);
                var g = c.GetUserList("", "UserName", "desc", 1, 10);
                // The "x" user in course 2 is excluded, which leaves 3 records. Sorted descending,
                // "sa" comes before "kit" and "ann", so row 0 is the super admin.
                Assert.Equal("3 Super Admin Cook", J(g, "records") + " " + J(g, "rows[0].UserType") + " " + J(g, "rows[0].RoleType"));
                // Status and delete requests on super admin 1 return errors. The same requests on
                // kit, row 4, succeed, so the statuses end as A and D.
                Assert.Equal("error success error success A D", J(c.UpdateUserStatus(1, false), "type") + " " + J(c.UpdateUserStatus(4, false), "type") + " " +
                    J(c.DeleteUsers(new List<long> { 1 }), "type") + " " + J(c.DeleteUsers(new List<long> { 4 }), "type") + " " + Status(app, "AdminUsers", 1) + " " + Status(app, "AdminUsers", 4));
                // From here on the request carries Upload's posted a.aspx. The assert checks that
                // no Uploads folder is created under the app folder.
                c.ControllerContext = new ControllerContext(new Upload(), new RouteData(), c);
                c.UserAddEdit("", kit);
                Assert.False(Directory.Exists(app.Folder + "/Uploads"));
            }
        }

        [Fact]
        public void RoleRights()
        {
            using (var app = new TestApp())
            {
                app.Sql("INSERT INTO GF_AdminUsers (ID, UserName, Type, CourseId, Status, RoleId) VALUES (5, 'kit', 'K', 1, 'A', 1)");
                string flags = "";
                // The first pass adds the role and the second edits role 1 through its encrypted
                // ID.
                foreach (var eid in new[] { "", CommonFunctions.EncryptUrlParam(1) })
                {
                    app.LogIn(1, 1);
                    var c = app.Controller();
                    var role = (GF_Roles)((ViewResult)c.RoleAddEdit(eid)).Model;
                    role.Name = "Cook";
                    role.Modules[1].AddFlag = true;
                    // Toggling Read flips it from true after the add to false after the edit. With
                    // Read false, RoleList switches to the NoRight view, as the expected string
                    // shows.
                    role.Modules[1].ReadFlag = !role.Modules[1].ReadFlag;
                    c.RoleAddEdit(CommonFunctions.DecryptUrlParam(eid), role, null);
                    app.LogIn(5, 1, "K");
                    c = app.Controller();
                    var page = (ViewResult)c.RoleList();
                    flags += page.ViewName + " " + c.ViewBag.ReadFlag + c.ViewBag.AddFlag + c.ViewBag.UpdateFlag + ";";
                }
                Assert.Equal(" TrueTrueFalse;NoRight FalseTrueFalse;", flags);
                // After both the add and the edit, the role holds 12 module rows in total.
                Assert.Equal(12L, app.Sql("SELECT COUNT(*) FROM GF_RoleModules"));
            }
        }

        [Fact]
        public void DeletesAndStatusChangesNeedALoginAPostAndTheRight()
        {
            using (var app = new TestApp())
            {
                var c = app.Controller();
                var d = new ReflectedControllerDescriptor(typeof(CourseAdminController));
                foreach (var a in new[] { "AcceptRejectOrders", "OrdersPickupStatus", "DeliveryOrdersStatus", "UpdatePromoCodeStatus", "DeletePromoCode", "UpdateFoodItemStatus", "SendEmail" })
                    Assert.Null(d.FindAction(c.ControllerContext, a));
                foreach (var a in new[] { "DeleteRoles", "DeleteUsers", "DeletePromoCode" })
                    Assert.True(typeof(CourseAdminController).GetMethod(a).IsDefined(typeof(SessionExpireFilterAttribute), false));
                app.Sql("INSERT INTO GF_AdminUsers (ID, UserName, Type, CourseId, Status, RoleId) VALUES (5, 'kit', 'K', 1, 'A', 1); INSERT INTO GF_Roles VALUES (1, 'Cook', 1, 'A', null)");
                app.LogIn(5, 1, UserType.Kitchen);
                c = app.Controller();
                // A kitchen user whose role grants none of these rights gets the refusal message
                // from every action.
                foreach (var r in new[] { c.DeleteRoles(new long[] { 1 }), c.DeleteUsers(new List<long> { 5 }), c.DeletePromoCode(new List<long> { 1 }), c.OrderStatus(1), c.AcceptRejectOrders(1, "A"), c.OrdersPickupStatus(1), c.DeliveryOrdersStatus(1) })
                    Assert.Contains("You have no right to do this.", JObject.FromObject(((JsonResult)r).Data).ToString());
                // The refused deletes left both the role and user 5 active.
                Assert.Equal("AA", app.Sql("SELECT Status FROM GF_Roles") + "" + Status(app, "AdminUsers", 5));
            }
        }

        /// <summary>A request that posts the file a.aspx as the profile image.</summary>
        class Upload : HttpContextWrapper
        {
            public Upload() : base(HttpContext.Current) { }
            public override HttpRequestBase Request => new FileRequest();
            public override HttpServerUtilityBase Server => new Paths();
            class Paths : HttpServerUtilityBase
            {
                /// <summary>
                /// Paths resolve against the ".appPath" value stored in the app domain, so saved
                /// files land under the test's folder.
                /// </summary>
                public override string MapPath(string path) => System.AppDomain.CurrentDomain.GetData(".appPath") + path;
            }
            class FileRequest : HttpRequestWrapper
            {
                public FileRequest() : base(HttpContext.Current.Request) { }
                public override HttpFileCollectionBase Files => new FileList();
            }
            class FileList : HttpFileCollectionBase
            {
                public override int Count => 1;
                /// <summary>
                /// Every file lookup, whatever its name, returns the same single posted file.
                /// </summary>
                public override HttpPostedFileBase this[string name] => new PostedFile();
            }
            class PostedFile : HttpPostedFileBase
            {
                public override string FileName => "a.aspx";
                public override int ContentLength => 1;
                /// <summary>
                /// Writes "x" to the target path, so any save attempt would leave a file on disk.
                /// </summary>
                public override void SaveAs(string filename) => File.WriteAllText(filename, "x");
            }
        }

        /// <summary>
        /// The table suffix and ID are joined straight into the SQL, and only the test's own
        /// constants are passed in.
        /// </summary>
        static object Status(TestApp app, string table, int id) { return app.Sql("SELECT Status FROM GF_" + table + " WHERE ID = " + id); }
    }
}
