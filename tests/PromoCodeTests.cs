/*
 * Tests promo code listing, saving, validation, status changes, deletion, food item lookup and
 * issuing to a golfer. Run seeds two categories with items, two golfers and three orders, logs in
 * as user 1 on course 1, and hands the test a controller. Code builds a model expiring in nine
 * days, and Add inserts rows directly. J reads a token from a JsonResult as compact JSON with
 * quotes stripped, so strings and arrays compare bare. Save outcomes are read from TempData or
 * ViewBag rather than from the returned result.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Fenvoria.Controllers;
using Fenvoria.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenvoria.Tests
{
    public class PromoCodeTests
    {
        static string J(ActionResult r, string p) { return JObject.FromObject(((JsonResult)r).Data).SelectToken(p).ToString(Newtonsoft.Json.Formatting.None).Replace("\"", ""); }
        /// <summary>
        /// Defaults to a discount of 5 with type 'A', expiring nine days from today; f may change
        /// the model before it is returned.
        /// </summary>
        static GF_PromoCode Code(string k, decimal d = 5, string ty = "A", Action<GF_PromoCode> f = null)
        {
            var x = new GF_PromoCode { PromoCode = k, Discount = d, DiscountType = ty, ExpiryDate = DateTime.Today.AddDays(9) };
            f?.Invoke(x); return x;
        }
        static void Run(Action<TestApp, CourseAdminController> t)
        {
            using (var app = new TestApp())
            {
                app.Sql("INSERT INTO GF_Category VALUES (1,'Drinks','K',1,'A'),(2,'Far',null,2,'A');INSERT INTO GF_SubCategory VALUES (1,1,'S','A'),(2,2,'S','A');" +
                    "INSERT INTO GF_MenuItems VALUES (1,1,'Tea',2,'A'),(2,2,'Far',2,'A');INSERT INTO GF_Golfer (ID,FirstName,LastName,IsApprovedForOldCourse) VALUES (7,'Gil','Lee',0),(8,'Bo',0,0);" +
                    "INSERT INTO GF_Order (ID,GolferID,CourseID) VALUES (3,7,1),(4,8,1),(5,7,2)");
                app.LogIn(1, 1);
                t(app, app.Controller());
            }
        }
        /// <summary>
        /// Inserts a code expiring in nine days with name 'n' plus the code, on course co with
        /// status st. IDs follow insertion order, so the first Add in a test gets ID 1.
        /// </summary>
        static void Add(TestApp a, string k, int co = 1, string st = "A")
        {
            a.Sql("INSERT INTO GF_PromoCode (CourseID,PromoCode,Name,ExpiryDate,Status) VALUES (" + co + ",'" + k + "','n" + k + "',date('now','+9 day'),'" + st + "')");
        }

        [Fact]
        public void List() => Run((app, c) =>
        {
            Assert.IsType<ViewResult>(c.PromoCodeList());
            // Twelve active codes on course 1, plus one on course 2 and one with status 'D';
            // neither of the last two is listed.
            for (int i = 0; i < 12; i++) Add(app, "C" + i.ToString("00"));
            Add(app, "C99", 2); Add(app, "C98", 1, "D");
            var g = c.GetPromoCodeList("", "PromoCode", "desc", 2, 5);
            // At five per page, descending, page 1 runs C11 to C07, so page 2 starts at C06. That
            // gives 12 records over 3 pages, and the search 'C1' matches C10 and C11.
            Assert.Equal("3 12 C06 2", J(g, "total") + " " + J(g, "records") + " " + J(g, "rows[0].Code") + " " + J(c.GetPromoCodeList("C1", null, null, 1, 10), "records"));
        });

        [Fact]
        public void AddEditDuplicate() => Run((app, c) =>
        {
            var m = (GF_PromoCode)((ViewResult)c.PromoCodeAddEdit((string)null)).Model;
            // A new form defaults both the discount type and the reference type to 'A'.
            Assert.Equal("A A", m.DiscountType + " " + m.ReferenceType);
            // Surrounding spaces are trimmed, so the next save of SAVE5 is a duplicate. It is
            // refused with an error while the earlier success message stays in TempData.
            Assert.IsType<RedirectToRouteResult>(c.PromoCodeAddEdit(null, Code(" SAVE5 ")));
            c.PromoCodeAddEdit(null, Code("SAVE5"));
            Assert.Equal("Promo Code added successfully. Promo code already exists.", c.TempData["Message"] + " " + c.ViewBag.ErrorMessage);
            Add(app, "OTHER", 2); Add(app, "OLD", 1, "D");
            c.PromoCodeAddEdit(null, Code("OTHER")); c.PromoCodeAddEdit(null, Code("OLD"));
            // Edit pages take the ID encrypted by EncryptUrlParam; code 1 is the SAVE5 saved
            // above.
            var eid = CommonFunctions.EncryptUrlParam(1);
            Assert.Equal("SAVE5", ((GF_PromoCode)((ViewResult)c.PromoCodeAddEdit(eid)).Model).PromoCode);
            c.PromoCodeAddEdit(eid, Code("SAVE5", 7));
            // The update stores the new discount of 7 and keeps CourseID 1.
            Assert.Equal("Promo Code updated successfully. 7 1", c.TempData["Message"] + " " + app.Sql("SELECT Discount||' '||CourseID FROM GF_PromoCode WHERE ID=1"));
            Assert.Equal("Promo code already exists.", ((ViewResult)c.PromoCodeAddEdit(eid, Code("OLD"))).ViewBag.ErrorMessage);
        });

        [Fact]
        public void DiscountTypesAndExpiry() => Run((app, c) =>
        {
            // Clears any earlier error, saves a new code and returns the error text, or 'ok' when
            // there is none.
            Func<GF_PromoCode, string> save = x => { c.ViewBag.ErrorMessage = null; c.PromoCodeAddEdit(null, x); return (string)c.ViewBag.ErrorMessage ?? "ok"; };
            // Type 'P' allows up to 100 inclusive, while type 'A' accepts 150. Any other type is
            // refused, and so is a discount of 0.
            Assert.Equal("Discount cannot be more than 100%.|ok|ok|Select a discount type.|Discount must be more than 0.", save(Code("P", 150, "P")) + "|" +
                save(Code("P", 100, "P")) + "|" + save(Code("A", 150)) + "|" + save(Code("X", 5, "Z")) + "|" + save(Code("X", 0)));
            // Expiry must be set, must not be in the past and must not fall before ValidFrom. With
            // reference type 'I', item 2 is refused while item 1 is accepted and stored as
            // ReferenceID.
            Assert.Equal("Expiry date cannot be in the past.|Expiry date is required.|Expiry date cannot be before the valid from date.|Select a menu item.",
                save(Code("X", f: x => x.ExpiryDate = DateTime.Today.AddDays(-1))) + "|" + save(Code("X", f: x => x.ExpiryDate = null)) + "|" +
                save(Code("X", f: x => x.ValidFrom = DateTime.Today.AddDays(20))) + "|" + save(Code("X", f: x => { x.ReferenceType = "I"; x.ReferenceID = 2; })));
            Assert.Equal("ok 1", save(Code("X", f: x => { x.ReferenceType = "I"; x.ReferenceID = 1; })) + " " + app.Sql("SELECT ReferenceID FROM GF_PromoCode WHERE PromoCode='X'"));
        });

        [Fact]
        public void StatusDeleteInUse() => Run((app, c) =>
        {
            Add(app, "USED"); Add(app, "FAR", 2);
            // Order 3 now uses code 1.
            app.Sql("UPDATE GF_Order SET PromoCodeId=1 WHERE ID=3");
            // Deactivating code 1 succeeds and stores 'I'. Code 2 belongs to course 2, so changing
            // it gives an error.
            Assert.Equal("success I error", J(c.UpdatePromoCodeStatus(1, false), "Status") + " " + app.Sql("SELECT Status FROM GF_PromoCode WHERE ID=1") + " " + J(c.UpdatePromoCodeStatus(2, true), "Status"));
            // A null list asks for a selection, and deleting code 2 from another course fails.
            Assert.Equal("select error", J(c.DeletePromoCode(null), "Action") + " " + J(c.DeletePromoCode(new List<long> { 2 }), "Status"));
            // Deleting the in-use code 1 only marks it 'D'. Order 3 keeps PromoCodeId 1, and the
            // list then counts no records.
            Assert.Equal("success D 1 0", J(c.DeletePromoCode(new List<long> { 1 }), "Status") + " " + app.Sql("SELECT Status||' '||(SELECT PromoCodeId FROM GF_Order) FROM GF_PromoCode WHERE ID=1") + " " + J(c.GetPromoCodeList("", null, null, 1, 10), "records"));
            // Once deleted, the code is reported as not found for status changes.
            Assert.Equal("Promo code not found.", J(c.UpdatePromoCodeStatus(1, true), "Message"));
        });

        [Fact]
        public void FoodItems() => Run((app, c) =>
        {
            // Type 'C' lists categories and 'I' lists menu items as key and value pairs. Category
            // 2 and its item are left out.
            Assert.Equal("[{Key:1,Value:Drinks}] [{Key:1,Value:Tea}]", J(c.GetFoodItem("C"), "Result") + " " + J(c.GetFoodItem("I"), "Result"));
        });

        [Fact]
        public void IssueToGolfer() => Run((app, c) =>
        {
            Add(app, "GIFT"); Add(app, "OFF", 1, "I");
            var eid = CommonFunctions.EncryptUrlParam(7);
            // Issuing binds code 1 to golfer 7 and order 3, then redirects to that golfer's order
            // list with the same eid.
            Assert.Equal("OrderListByGolfer?eid=" + eid, ((RedirectResult)c.IssuePromoCode(eid, new GF_PromoCode { ID = 1, OrderID = 3 })).Url);
            Assert.Equal("Promo Code has been issued. 7 3", c.TempData["Message"] + " " + app.Sql("SELECT GolferID||' '||OrderID FROM GF_PromoCode WHERE ID=1"));
            Func<long, long, object> issue = (id, n) => { c.IssuePromoCode(null, new GF_PromoCode { ID = id, OrderID = n }); return c.TempData["ErrorMessage"]; };
            // Reissuing code 1 for golfer 8's order 4 is refused. Code 2, with status 'I', cannot
            // be issued, and order 5 on course 2 is not found.
            Assert.Equal("Promo code is already issued to another golfer.|Select an active promo code.|Order not found.", issue(1, 4) + "|" + issue(2, 3) + "|" + issue(1, 5));
            c.TempData["Message"] = "hi";
            var v = (ViewResult)c.OrderListByGolfer(eid);
            var o = (List<GF_Order>)v.Model;
            // The golfer's list holds only order 3, their order on course 1, and passes the
            // TempData message on to ViewBag.
            Assert.Equal("Gil Lee 1 3 hi", v.ViewBag.Golfer + " " + o.Count + " " + o[0].ID + " " + v.ViewBag.Message);
        });
    }
}
