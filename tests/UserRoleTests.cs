using System.Collections.Generic;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class UserRoleTests
    {
        static UserRoleTests() { new FenvoriaEntities().Database.Connection.Dispose(); }
        static JObject J(ActionResult r) { return JObject.FromObject(((JsonResult)r).Data); }

        [Fact]
        public void RolesAreAddedListedSwitchedAndDeleted()
        {
            using (var app = new TestApp())
            {
                app.LogIn(1, 1);
                var c = app.Controller();
                Assert.True(((GF_Roles)((ViewResult)c.RoleAddEdit("")).Model).Active);
                Assert.IsType<RedirectToRouteResult>(c.RoleAddEdit(null, new GF_Roles { Name = "Starter", Active = true }, null));
                Assert.Equal("Role added successfully.", c.TempData["Message"]);
                c.RoleAddEdit(null, new GF_Roles { Name = "Starter" }, null);
                Assert.Equal("Role name already exists.", c.ViewBag.ErrorMessage);
                for (int i = 0; i < 11; i++) app.Sql("INSERT INTO GF_Roles (Name, CourseID, Status) VALUES ('R" + i + "', 1, 'A'), ('X', 2, 'A')");
                var g = J(app.Controller().GetRoleList("", "Name", "desc", 3, 5));
                Assert.Equal("3 12 2 R0", g["total"] + " " + g["records"] + " " + ((JArray)g["rows"]).Count + " " + g["rows"][1]["cell"][1]);
                Assert.Equal(2, (int)J(app.Controller().GetRoleList("R1", null, null, 1, 10))["records"]);
                Assert.Equal("success", (string)J(app.Controller().UpdateRoleStatus(1, false))["result"]);
                Assert.Equal("I", app.Sql("SELECT Status FROM GF_Roles WHERE ID = 1"));
                Assert.Equal("select", (string)J(app.Controller().DeleteRoles(null))["id"]);
                Assert.Equal("success", (string)J(app.Controller().DeleteRoles(new long[] { 1 }))["result"]);
                Assert.Equal("D", app.Sql("SELECT Status FROM GF_Roles WHERE ID = 1"));
            }
        }

        [Fact]
        public void CourseUsersAreSavedListedAndGuarded()
        {
            using (var app = new TestApp())
            {
                app.Sql("INSERT INTO GF_AdminUsers (UserName, FirstName, LastName, Email, Type, CourseId, Status) VALUES " +
                    "('sa','S','A','s@x','SA',1,'A'), ('ann','A','L','a@x','CA',1,'A'), ('x','X','Y','x@x','K',2,'A');" +
                    "INSERT INTO GF_Roles (Name, CourseID, Status) VALUES ('Cook', 1, 'A')");
                app.LogIn(2, 1);
                var c = app.Controller();
                var m = (GF_AdminUsers)((ViewResult)c.UserAddEdit("")).Model;
                Assert.Equal("CA 1", m.Type + " " + m.CourseId);
                var kit = new GF_AdminUsers { UserName = "kit", Password = "p", FirstName = "K", LastName = "L", Email = "k@x", Type = "K", RoleId = 1, Active = true };
                Assert.IsType<RedirectToRouteResult>(c.UserAddEdit("", kit));
                c.UserAddEdit("", kit);
                Assert.Equal("User name already exists.", c.ViewBag.ErrorMessage);
                app.Controller().UserAddEdit(CommonFunctions.EncryptUrlParam(1), new GF_AdminUsers { UserName = "sa", FirstName = "S", LastName = "A", Email = "s@x", Type = "K", Active = false });
                Assert.Equal("SA A", app.Sql("SELECT Type || ' ' || Status FROM GF_AdminUsers WHERE ID = 1"));
                var rows = (JArray)J(app.Controller().GetUserList("", "UserName", "asc", 1, 10))["rows"];
                Assert.Equal("3 Kitchen Cook", rows.Count + " " + rows[1]["UserType"] + " " + rows[1]["RoleType"]);
                Assert.Equal("error", (string)J(app.Controller().UpdateUserStatus(1, false))["type"]);
                Assert.Equal("success", (string)J(app.Controller().UpdateUserStatus(4, false))["type"]);
                Assert.Equal("error", (string)J(app.Controller().DeleteUsers(new List<long> { 1 }))["type"]);
                Assert.Equal("success", (string)J(app.Controller().DeleteUsers(new List<long> { 4 }))["type"]);
                Assert.Equal("A D", app.Sql("SELECT group_concat(Status, ' ') FROM GF_AdminUsers WHERE ID IN (1, 4)"));
            }
        }
    }
}
