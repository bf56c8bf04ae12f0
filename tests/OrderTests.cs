/*
 * Tests the order screens of the course admin controller on one seed: eight orders on two courses,
 * in different accept and delivery states and ages, with item lines and a menu option. The active
 * list holds accepted, undelivered orders of the logged-in course; the incoming list holds recent
 * orders not yet accepted. Each status action returns a message that is empty on success and names
 * the reason on refusal. The tests chain these actions, so each state change shows up in the next
 * list or count call.
 */
using System.Linq;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class OrderTests
    {
        static JObject J(ActionResult r) { return JObject.FromObject(((JsonResult)r).Data); }

        static TestApp Seed()
        {
            var app = new TestApp();
            app.Sql(@"INSERT INTO GF_Golfer (ID, CourseID, FirstName, LastName, Latitude, IsApprovedForOldCourse) VALUES (1, 1, 'Gil', 'Green', '40.1', 0), (2, 1, 'Pat', 'Putt', '', 0);
INSERT INTO GF_Category (ID, Type) VALUES (1, 'Kitchen'), (2, 'Proshop');
INSERT INTO GF_SubCategory (ID, CategoryID) VALUES (1, 1), (2, 2);
INSERT INTO GF_MenuItems (ID, SubCategoryID, Name) VALUES (1, 1, 'Burger'), (2, 2, 'Cap');
INSERT INTO GF_Order (ID, GolferID, CourseID, OrderDate, OrderType, TaxAmount, GolferPlatformFee, DiscountAmt, IsAccepted, IsDelivered) VALUES
 (1, 1, 1, datetime('now', '-3 minutes'), 'D', 1.2, 0.8, 1, 1, NULL), (2, 2, 1, datetime('now', '-25 minutes'), 'P', 0, 0, 0, 1, NULL),
 (3, 1, 1, datetime('now', '-2 minutes'), 'P', 0, 0, 0, NULL, NULL), (4, 1, 1, datetime('now', '-30 minutes'), 'D', 0, 0, 0, NULL, NULL),
 (5, 1, 1, datetime('now', '-9 minutes'), 'D', 0, 0, 0, 1, 1), (6, 1, 1, datetime('now', '-9 minutes'), 'P', 0, 0, 0, 0, NULL),
 (7, 1, 2, datetime('now', '-9 minutes'), 'P', 0, 0, 0, 1, NULL), (8, 1, 1, datetime('now', '-1 day'), 'P', 0, 0, 0, NULL, NULL);
INSERT INTO GF_OrderDetails (OrderID, MenuItemID, UnitPrice, Quantity) VALUES (1, 1, 5.5, 2), (1, 2, 10, 1), (2, 2, 10, 1), (3, 1, 5.5, 1), (4, 2, 10, 1);
INSERT INTO GF_OrderMenuOptionDetail (OrderDetailID, MenuOptionName) VALUES (1, 'No onion');");
            // Logs in as user 9 on course 1. Accepting and delivering later record this ID as
            // KitchenId and CartieId.
            app.LogIn(9, 1);
            return app;
        }

        /// <summary>
        /// Sorted by ID ascending, first page of ten; null filters return every active order.
        /// </summary>
        static JObject List(TestApp app, string search = null, string type = null, string include = null)
        { return J(app.Controller().GetViewOrderList(search, type, include, "ID", "asc", 1, 10)); }

        static string M(ActionResult r) { return (string)J(r)["message"]; }

        static string Ids(JObject list) { return string.Join(",", list["rows"].Select(r => (string)r["ID"])); }

        [Fact]
        public void ActiveOrdersFiltersTotalsItemsAndStaff()
        {
            using (var app = Seed())
            {
                Assert.Equal("1,2", Ids(List(app)));
                Assert.Equal("2", Ids(List(app, type: "P")));
                // The include filter matches orders holding an item of that category type. Order 1
                // has kitchen and pro shop items, while order 2 has only a pro shop item.
                Assert.Equal("1", Ids(List(app, include: "Kitchen")));
                Assert.Equal("1,2", Ids(List(app, include: "Proshop")));
                Assert.Equal("2", Ids(List(app, search: "pat")));
                // Search matches the golfer name regardless of case, and '1' finds order 1 only.
                Assert.Equal("1", Ids(List(app, search: "1")));

                var rows = List(app)["rows"];
                var row = rows[0];
                // Order 1's items come to 2 x 5.5 + 10 = 21. Adding tax 1.2 and platform fee 0.8,
                // then taking off the discount of 1, gives a total of 22.
                Assert.Equal(21m, (decimal)row["OrderTotal"]);
                Assert.Equal(22m, (decimal)row["Total"]);
                Assert.Equal("Gil Green", (string)row["UserName"]);
                Assert.Equal("40.1", (string)row["GolferLatitude"]);
                Assert.Equal("Kitchen,Proshop", (string)row["orderInclude"]);
                Assert.Equal("Preparing", (string)row["ReadyStatus"]);
                // Order 1, three minutes old, counts as new; order 2, at 25 minutes, does not.
                Assert.True((bool)row["IsNew"]);
                Assert.Contains("No onion", (string)row["item"]);
                Assert.False((bool)rows[1]["IsNew"]);
                Assert.NotEqual((string)row["HEXCode"], (string)rows[1]["HEXCode"]);

                Assert.Equal(2, J(app.Controller().GetOrderByID(1))["Records"]["itemsOrdered"].Count());
                // Order 7 belongs to course 2, so a course 1 login gets null Records.
                Assert.Equal(JTokenType.Null, J(app.Controller().GetOrderByID(7))["Records"].Type);

                app.Sql(@"INSERT INTO GF_AdminUsers (ID, FirstName, LastName, Type, CourseId, Status, IsOnline) VALUES
 (1, 'Kim', 'Cook', 'K', 1, 'A', 1), (2, 'Off', 'L', 'CR', 1, 'A', 0), (3, 'Ot', 'C', 'CR', 2, 'A', 1), (4, 'Sue', 'P', 'SA', 1, 'A', 1);");
                // Kim is the only staff member listed: Off is offline, Ot is on course 2, and Sue
                // of type SA is left out.
                var users = J(app.Controller().GetActiveCourseUser())["Records"];
                Assert.Equal("Kim Cook", (string)users.Single()["Name"]);
            }
        }

        [Fact]
        public void IncomingOrdersAcceptRejectAndCounts()
        {
            using (var app = Seed())
            {
                var c = app.Controller();
                // Orders 3 and 4 await acceptance. Order 8 is also pending but is a day old, so it
                // is not listed.
                Assert.Equal("3,4", Ids(J(c.GetViewIncommingOrderList(null, "ID", "asc", 1, 10))));
                Assert.Equal(2, (int)J(c.NewIncommingOrderCount())["Count"]);
                // Order 4, pending for 30 minutes, is the one missed order today. Once it is
                // rejected the count drops to 0.
                Assert.Equal(1, (long)J(c.CurrentDayMissedOrderCount())["Count"]);

                Assert.Equal("", M(c.AcceptRejectOrders(3, "A")));
                Assert.Equal("", M(c.AcceptRejectOrders(4, "R")));
                // Accepting stores the logged-in user 9 as KitchenId, and order 3 joins the active
                // list.
                Assert.Equal(9L, app.Sql("SELECT KitchenId FROM GF_Order WHERE ID = 3"));
                Assert.Equal(0, (int)J(c.NewIncommingOrderCount())["Count"]);
                Assert.Equal(0, (long)J(c.CurrentDayMissedOrderCount())["Count"]);
                Assert.Equal("1,2,3", Ids(List(app)));
            }
        }

        [Fact]
        public void StateChangesRefusedFromTheWrongState()
        {
            using (var app = Seed())
            {
                var c = app.Controller();
                // Each refusal leaves the order unchanged. Pickup needs an accepted order,
                // delivery status needs a delivery order, and order 6's IsAccepted of 0 counts as
                // rejected. Order 7 on another course reads as not found.
                Assert.Equal("Order is not accepted.", M(c.OrdersPickupStatus(3)));
                Assert.Equal("Order is not a delivery order.", M(c.DeliveryOrdersStatus(2)));
                Assert.Equal("Order is not accepted.", M(c.OrderStatus(6)));
                Assert.Equal("Order not found.", M(c.OrdersPickupStatus(7)));
                Assert.Equal("Order is already accepted.", M(c.AcceptRejectOrders(1, "A")));
                Assert.Equal("Order is already rejected.", M(c.AcceptRejectOrders(6, "A")));
                Assert.Equal("Unknown status.", M(c.AcceptRejectOrders(3, "X")));

                // The first OrderStatus call on accepted delivery order 1 marks it ready. The
                // second delivers it, setting IsDelivered and recording user 9 as CartieId.
                Assert.Equal("", M(c.OrderStatus(1)));
                Assert.Equal("Ready", (string)List(app)["rows"][0]["ReadyStatus"]);
                Assert.Equal("", M(c.OrderStatus(1)));
                Assert.Equal(9L, app.Sql("SELECT CartieId FROM GF_Order WHERE ID = 1 AND IsDelivered = 1"));
                Assert.Equal("Order is already delivered.", M(c.DeliveryOrdersStatus(1)));

                // Picking up order 2 reports api_status success and a second pickup is refused.
                // With orders 1 and 2 closed, no active orders remain.
                Assert.Equal("success", (string)J(c.OrdersPickupStatus(2))["api_status"]);
                Assert.Equal("Order is already picked up.", M(c.OrdersPickupStatus(2)));
                Assert.Equal(0, (int)List(app)["records"]);
            }
        }
    }
}
