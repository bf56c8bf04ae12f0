using System.Collections.Generic;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class UserRoleTests
    {
        static string J(ActionResult r, string path) { return JObject.FromObject(((JsonResult)r).Data).SelectToken(path).ToString(); }

        [Fact]
        public void Roles()
        {
            using (var app = new TestApp())
            {
                app.LogIn(1, 1);
                var c = app.Controller();
                Assert.True(((GF_Roles)((ViewResult)c.RoleAddEdit("")).Model).Active);
                c.RoleAddEdit(null, new GF_Roles { Name = "A" }, null);
                Assert.Equal("Role added successfully.", c.TempData["Message"]);
                c.RoleAddEdit(null, new GF_Roles { Name = "A" }, null);
                Assert.Equal("Role name already exists.", c.ViewBag.ErrorMessage);
                for (int i = 0; i < 11; i++) app.Sql("INSERT INTO GF_Roles VALUES (null, 'R" + i + "', 1, 'A', null), (null, 'X', 2, 'A', null)");
                var g = c.GetRoleList("", "Name", "desc", 3, 5);
                Assert.Equal("3 12 R0 2", J(g, "total") + " " + J(g, "records") + " " + J(g, "rows[0].cell[1]") + " " + J(c.GetRoleList("R1", null, null, 1, 9), "records"));
                Assert.Equal("success I select success D", J(c.UpdateRoleStatus(1, false), "result") + " " + Status(app, "Roles", 1) + " " +
                    J(c.DeleteRoles(null), "id") + " " + J(c.DeleteRoles(new long[] { 1 }), "result") + " " + Status(app, "Roles", 1));
            }
        }

        [Fact]
        public void Users()
        {
            using (var app = new TestApp())
            {
                app.Sql("INSERT INTO GF_AdminUsers (UserName, Type, CourseId, Status) VALUES ('sa','SA',1,'A'), ('ann','CA',1,'A'), ('x','K',2,'A');" +
                    "INSERT INTO GF_Roles VALUES (1, 'Cook', 1, 'A', null)");
                app.LogIn(2, 1);
                var c = app.Controller();
                var m = (GF_AdminUsers)((ViewResult)c.UserAddEdit("")).Model;
                Assert.Equal("CA 1", m.Type + " " + m.CourseId);
                var kit = new GF_AdminUsers { UserName = "kit", Password = "p", FirstName = "K", LastName = "L", Email = "k@x", Type = "K", RoleId = 1, Active = true };
                Assert.IsType<RedirectToRouteResult>(c.UserAddEdit("", kit));
                c.UserAddEdit("", kit);
                Assert.Equal("User name already exists.", c.ViewBag.ErrorMessage);
                kit.UserName = "sa";
                c.UserAddEdit(CommonFunctions.EncryptUrlParam(1), kit);
                var g = c.GetUserList("", "UserName", "desc", 1, 10);
                Assert.Equal("3 Super Admin Cook", J(g, "records") + " " + J(g, "rows[0].UserType") + " " + J(g, "rows[0].RoleType"));
                Assert.Equal("error success error success A D", J(c.UpdateUserStatus(1, false), "type") + " " + J(c.UpdateUserStatus(4, false), "type") + " " +
                    J(c.DeleteUsers(new List<long> { 1 }), "type") + " " + J(c.DeleteUsers(new List<long> { 4 }), "type") + " " + Status(app, "AdminUsers", 1) + " " + Status(app, "AdminUsers", 4));
            }
        }

        [Fact]
        public void RoleRights()
        {
            using (var app = new TestApp())
            {
                app.Sql("INSERT INTO GF_AdminUsers (ID, UserName, Type, CourseId, Status, RoleId) VALUES (5, 'kit', 'K', 1, 'A', 1)");
                string flags = "";
                foreach (var eid in new[] { "", CommonFunctions.EncryptUrlParam(1) })
                {
                    app.LogIn(1, 1);
                    var c = app.Controller();
                    var role = (GF_Roles)((ViewResult)c.RoleAddEdit(eid)).Model;
                    role.Name = "Cook";
                    role.Modules[1].AddFlag = true;
                    role.Modules[1].ReadFlag = !role.Modules[1].ReadFlag;
                    c.RoleAddEdit(CommonFunctions.DecryptUrlParam(eid), role, null);
                    app.LogIn(5, 1, "K");
                    c = app.Controller();
                    var page = (ViewResult)c.RoleList();
                    flags += page.ViewName + " " + c.ViewBag.ReadFlag + c.ViewBag.AddFlag + c.ViewBag.UpdateFlag + ";";
                }
                Assert.Equal(" TrueTrueFalse;NoRight FalseTrueFalse;", flags);
                Assert.Equal(12L, app.Sql("SELECT COUNT(*) FROM GF_RoleModules"));
            }
        }

        static object Status(TestApp app, string table, int id) { return app.Sql("SELECT Status FROM GF_" + table + " WHERE ID = " + id); }
    }
}
