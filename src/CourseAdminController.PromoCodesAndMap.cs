/*
 * Runs the course admin's promo code screens and the live golfer map. The promo code actions check
 * module rights and then hand saving, status changes, deleting and issuing to the PromoCode model.
 * They report back either as a redirect with a TempData message or as JSON with Status, Text and
 * Action fields. IssuePromoCode always returns to OrderListByGolfer, which reads what it left in
 * TempData. ViewGolfersOnMap first forces the idle-user logout through CheckIdealUsers. It then
 * builds a JSON string of golfer pins, coloured by idle time, and passes it to the view with the
 * course's coordinates.
 */
using Fenvoria.Models;
using Fenvoria.Repositories;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using static Fenvoria.Models.CommonFunctions;
using System.Web.Configuration;
using ErrorLibrary;

namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : Controller
    {
        #region =====PromoCode=====

        [HttpPost]
        [SessionExpireFilter]
        public ActionResult PromoCodeAddEdit(string eid, GF_PromoCode obj)
        {
            // The id decrypted from eid is the one the PromoCode object is built with, so Save
            // works against that record.
            long id = DecryptUrlParam(eid);
            AccessModule(ModuleValues.PromoCode);
            PromoCode PromoCodeObj = new PromoCode(id);
            bool IsPromoCodeSave = PromoCodeObj.Save(obj);
            if (IsPromoCodeSave)
            {
                string messagetext = "Promo Code";
                // TempData keeps the message across the redirect to PromoCodeList; the text is
                // built by CommonFunctions.Message from the model's message and the "Promo Code"
                // label.
                TempData["Message"] = Fenvoria.Models.CommonFunctions.Message(PromoCodeObj.Message, messagetext);
                return RedirectToAction("PromoCodeList");
            }
            else
            {
                // On failure the same form is shown again, so both drop-downs are rebuilt with the
                // posted values selected; a null ReferenceID selects 0, and IsLoginUser is always
                // false here.
                ViewBag.ErrorMessage = PromoCodeObj.Message;
                ViewBag.DiscountType = new SelectList(DiscountType.GetDiscountType(), "Tag", "Name", obj.DiscountType);
                ViewBag.MenuItemList = new SelectList(PromoCodeObj.GetMenuItemList(), "ID", "Name", obj.ReferenceID ?? 0);
                ViewBag.IsLoginUser = false;
                return View(obj);
            }
        }
        [AcceptVerbs(HttpVerbs.Post)]
        [SessionExpireFilter]
        public ActionResult UpdatePromoCodeStatus(long id, bool status)
        {
            AccessModule(ModuleValues.PromoCode);
            PromoCode PromoCodeObj = new PromoCode(id);
            // Both outcomes answer with JSON carrying Status, Text and Action; only the error
            // answer adds the model's Message.
            return PromoCodeObj.ChangeStatus(status) ? Json(new { Status = "success", Text = "Promo Code", Action = "update" }, JsonRequestBehavior.AllowGet) : Json(new { Status = "error", Text = "Promo Code", Action = "update", Message = PromoCodeObj.Message }, JsonRequestBehavior.AllowGet);
        }
        [AcceptVerbs(HttpVerbs.Post)]
        [SessionExpireFilter]
        public ActionResult DeletePromoCode(List<long> ids)
        {
            try
            {
                AccessModule(ModuleValues.PromoCode);
                // DeleteFlag is read from the dynamic ViewBag after AccessModule has run and
                // compared with the string "True". Without delete rights the request is refused
                // before any id is looked at.
                if (ViewBag.DeleteFlag != "True")
                    return Json(new { Status = "error", Text = "Promo Code", Action = "delete", Message = NoRightMessage });
                // A null id list means nothing was selected, and the answer uses Action "select"
                // instead of "delete".
                if (ids != null)
                {
                    PromoCode PromoCodeObj = new PromoCode();
                    return PromoCodeObj.DeletePromoCodes(ids) ? Json(new { Status = "success", Text = "Promo Code", Action = "delete", Message = PromoCodeObj.Message }, JsonRequestBehavior.AllowGet) : Json(new { Status = "error", Text = "Promo Code", Action = "delete", Message = PromoCodeObj.Message }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Status = "error", Text = "Promo Code", Action = "select" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Any exception is logged together with the current request, and its message goes
                // back as an error JSON instead of an error page.
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return Json(new { Status = "error", Text = "Promo Code", Action = "delete", Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        [HttpGet]
        public ActionResult GetFoodItem(string type)
        {
            // Access here is checked against the food-items module, not the promo code module.
            AccessModule(ModuleValues.ManageFoodItems);
            PromoCode PromoCodeObj = new PromoCode();
            // The category-wise promo type gets the category list. Any other value, null included,
            // gets the menu items. Both lists are reduced to Key/Value pairs for the client.
            if (type == PromoCodeType.CategoryWise)
            {
                IEnumerable<dynamic> CategoryList = PromoCodeObj.GetCategoryList().ToList().Select(x => new { Key = x.ID, Value = x.Name });
                return Json(new { Status = "Success", Result = CategoryList }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                IEnumerable<dynamic> FoodList = PromoCodeObj.GetMenuItemList().ToList().Select(x => new { Key = x.ID, Value = x.Name });
                return Json(new { Status = "Success", Result = FoodList }, JsonRequestBehavior.AllowGet);
            }
        }
        [SessionExpireFilter]
        [HttpPost]
        public ActionResult IssuePromoCode(string eid, GF_PromoCode obj)
        {
            AccessModule(ModuleValues.PromoCode);
            PromoCode PromoCodeObj = new PromoCode();
            // The code is issued first; the order is looked up afterwards only to find its golfer
            // for the redirect.
            bool IsPromoCodeIssue = PromoCodeObj.IssuePromoCode(obj);
            var GolferData = Db.GF_Order.FirstOrDefault(x => x.ID == obj.OrderID);
            var eidNew = "0";
            // With no matching order eid stays the literal "0"; an order with no GolferID gives
            // the encryption of 0.
            if (GolferData != null)
            {
                eidNew = EncryptUrlParam(GolferData.GolferID ?? 0);
            }
            // Both branches go to the same page and differ only in the TempData key, and
            // OrderListByGolfer copies both keys into ViewBag.
            if (IsPromoCodeIssue)
            {
                TempData["Message"] = "Promo Code has been issued.";
                return Redirect("OrderListByGolfer?eid=" + eidNew);
            }
            else
            {
                TempData["ErrorMessage"] = PromoCodeObj.Message;
                return Redirect("OrderListByGolfer?eid=" + eidNew);
            }
        }
        /// <summary>
        /// The golfer's orders at the logged-in course, each with the form that issues a promo code for it.
        /// </summary>
        [SessionExpireFilter]
        [HttpGet]
        public ActionResult OrderListByGolfer(string eid)
        {
            AccessModule(ModuleValues.PromoCode);
            long golferId = DecryptUrlParam(eid);
            // The golfer comes from the URL, but the course always comes from the login, so every
            // query below is limited to the logged-in course.
            long courseId = LoginInfo.CourseId;
            ViewBag.eid = eid;
            var golfer = Db.GF_Golfer.FirstOrDefault(x => x.ID == golferId);
            // An unknown golfer id gives an empty name instead of an error.
            ViewBag.Golfer = golfer == null ? "" : golfer.FirstName + " " + golfer.LastName;
            // The drop-down offers this course's active codes that are either still open (no
            // golfer) or already tied to this golfer, sorted by code text.
            ViewBag.PromoCodes = new SelectList(Db.GF_PromoCode.Where(x => x.CourseID == courseId && x.Status == StatusType.Active && (x.GolferID == null || x.GolferID == golferId)).OrderBy(x => x.PromoCode).ToList(), "ID", "PromoCode");
            // Issued holds only this golfer's codes that are already bound to an order.
            ViewBag.Issued = Db.GF_PromoCode.Where(x => x.CourseID == courseId && x.GolferID == golferId && x.OrderID != null).ToList();
            // These read the outcome that IssuePromoCode stored before its redirect.
            ViewBag.Message = TempData["Message"];
            ViewBag.ErrorMessage = TempData["ErrorMessage"];
            // Orders are listed newest first by ID.
            return View(Db.GF_Order.Where(x => x.GolferID == golferId && x.CourseID == courseId).OrderByDescending(x => x.ID).ToList());
        }
        #endregion
        #region -------- Check Ideal Users -----------
        /// <summary>
        /// Logs out the logged-in course's idle golfers and course users once the session's start
        /// mark is missing or older than the configured number of minutes. A missing mark is set to
        /// now and counts as expired, so a first call always runs both logouts. The mark is not
        /// moved forward afterwards, so once the interval has passed every later call runs them
        /// again. Each logout has its own try block, so a failure in one is logged and the other
        /// still runs. Any other error is swallowed.
        /// </summary>
        public void CheckIdealUsers()
        {
            try
            {
                // Set the timeout for App Admin user to logout automatically
                bool UserLogoutAllowed = false;
                if (Session["AutoLogoutStartTime"] == null)
                {
                    Session["AutoLogoutStartTime"] = DateTime.UtcNow;
                    UserLogoutAllowed = true;
                }
                else
                {
                    try
                    {
                        DateTime UserLogoutDateTime = Convert.ToDateTime(Session["AutoLogoutStartTime"]);
                        DateTime CurrentDateTime = DateTime.UtcNow;

                        int UserAutoLogoutSchedularMinutes = 0;
                        try
                        {
                            // A missing setting converts to 0, and a non-numeric one is caught and
                            // also set to 0. Either way the interval is 0, which turns off the
                            // timed logout.
                            UserAutoLogoutSchedularMinutes = Convert.ToInt32(WebConfigurationManager.AppSettings["UserAutoLogoutSchedularMinutes"]);
                        }
                        catch
                        {
                            UserAutoLogoutSchedularMinutes = 0;
                        }

                        // Convert.ToInt32 rounds the elapsed minutes. For example, 14.6 minutes
                        // become 15, so a 15-minute setting already triggers the logout.
                        int TimeDifferenceInMinutes = Convert.ToInt32((CurrentDateTime - UserLogoutDateTime).TotalMinutes);

                        if (UserAutoLogoutSchedularMinutes > 0)
                        {
                            if (TimeDifferenceInMinutes >= UserAutoLogoutSchedularMinutes)
                            {
                                UserLogoutAllowed = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Release app admin users if timeout expired
                if (UserLogoutAllowed)
                {
                    try
                    {
                        // GolferAutoLogout and CourseUserAutoLogout both get the course from the
                        // login, not from a parameter.
                        Fenvoria.Models.CommonFunctions.GolferAutoLogout(LoginInfo.CourseId);
                    }
                    catch (Exception ex)
                    {
                        ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                    }
                    try
                    {
                        Fenvoria.Models.CommonFunctions.CourseUserAutoLogout(LoginInfo.CourseId);
                    }
                    catch (Exception ex)
                    {
                        ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                    }
                }
            }
            catch { }
        }
        #endregion
        #region ========ViewGolfersOnMap=========

        [SessionExpireFilter]
        public ActionResult ViewGolfersOnMap()
        {

            // Clearing the mark just before CheckIdealUsers sends that call down its first-visit
            // path, so every load of the map runs the idle logouts for the course.
            Session["AutoLogoutStartTime"] = null;
            CheckIdealUsers();

            AccessModule(ModuleValues.GopherView);
            ViewBag.Message = TempData["Message"];
            ViewBag.courseLoginId = Fenvoria.Models.LoginInfo.UserId;
            ViewBag.CourseLoginName = Fenvoria.Models.LoginInfo.FirstName + " " + Fenvoria.Models.LoginInfo.LastName;

            GF_Golfer gObj = new GF_Golfer();
            int RecordCount = 0;

            // The course id is passed as a string, with empty filters and zeros in the remaining
            // arguments.
            List<GolfersWithOrders> golferslist = gObj.GetGolferByCourseIdList(Convert.ToString(Fenvoria.Models.LoginInfo.CourseId), "", "", "", 0, 0, out RecordCount);

            string jsonData = "";
            if (golferslist != null)
            {
                foreach (var i in golferslist)
                {
                    string currentHole = "";
                    string currentHoleTime = "";
                    string actualTee = "";
                    string actualTime = "";
                    string pinStatus = "";
                    long lastIdleTime = 0;
                    Dictionary<string, string> holes = new Dictionary<string, string>();

                    // The hole details for each golfer come back through out parameters, and
                    // pinStatus decides between the pre-round and in-round labels.
                    CommonFunctions.GetGolferHoleInformation(LoginInfo.CourseId, i.Id, out currentHole, out currentHoleTime, out lastIdleTime, out actualTime, out holes, out pinStatus, out actualTee);
                    // Before a round, the label shows the hole, or n.a. when it is empty or "0",
                    // plus the total time. During a round it shows the current hole time instead.
                    // That text is written into actualTime, so the title below always reads the
                    // same variable.
                    if (pinStatus == "No round started yet.")
                    {
                        if (currentHole == "" || currentHole == "0")
                        {
                            currentHole = "Hole: n.a. (No round started yet)";
                        }
                        else
                        {
                            currentHole = "Hole: " + currentHole + " (No round started yet)";
                        }
                        if (actualTime == "")
                        {
                            actualTime = "Total Time: n.a.";
                        }
                        else
                        {
                            actualTime = "Total Time: " + actualTime;
                        }
                    }
                    else
                    {
                        if (currentHole == "")
                        {
                            currentHole = "Hole: ";
                            currentHole = currentHole + "n.a.";
                        }
                        else
                        {
                            currentHole = "Hole: " + currentHole;
                        }

                        if (currentHoleTime == "")
                        {
                            actualTime = "Current Hole Time: n.a.";
                        }
                        else
                        {
                            actualTime = "Current Hole Time: " + currentHoleTime;
                        }
                    }

                    string pintype = "blue";

                    // Golfers before a round are blue. Otherwise lastIdleTime sets the colour:
                    // above 20 is red, 16 to 20 is orange, and 15 or less is green. For example,
                    // 18 gives orange.
                    if (currentHole.Contains("No round started yet"))
                    {
                        pintype = "blue";
                    }
                    else
                    {
                        if (lastIdleTime > 20)
                        {
                            pintype = "red";
                        }
                        else
                        {
                            if (lastIdleTime > 15)
                            {
                                pintype = "orange";
                            }
                            else
                            {
                                pintype = "green";
                            }
                        }
                    }

                    // Title holds HTML: the encoded name with double quotes removed, then the hole
                    // line and the time line joined by <br>. Name is the encoded name with its
                    // spaces removed.
                    string title = HttpUtility.HtmlEncode(i.Admin_Name.Replace("\"", "")) + "<br>" + currentHole + "<br>" + actualTime;
                    string golferName = HttpUtility.HtmlEncode(i.Admin_Name.Replace(" ", ""));
                    // The JSON is put together by hand. The first golfer opens the object and the
                    // golfers array, each later golfer is appended after a comma, and the step
                    // after the loop closes both. lat and lng are written unquoted.
                    if (jsonData == "")
                        jsonData = "{\"golfers\":[{\"Title\": \"" + title + "\",\"Id\": " + i.Id + ", \"Name\": \"" + golferName + "\", \"lat\": " + i.Admin_Latitude + ", \"lng\": " + i.Admin_Longitude + ", \"type\": \"" + pintype + "\" }";
                    else
                        jsonData = jsonData + ",{\"Title\": \"" + title + "\",\"Id\": " + i.Id + ", \"Name\": \"" + golferName + "\", \"lat\": " + i.Admin_Latitude + ", \"lng\": " + i.Admin_Longitude + ", \"type\": \"" + pintype + "\" }";
                }
                jsonData = jsonData + "]}";
                ViewBag.viewGolferLength = golferslist.Count();
            }
            else
            {
                ViewBag.viewGolferLength = 0;
            }
            // viewEmployee carries the golfer JSON and stays empty when the list is null.
            ViewBag.viewEmployee = jsonData;
            ViewBag.CourseLogin = Fenvoria.Models.LoginInfo.FirstName + " " + Fenvoria.Models.LoginInfo.LastName;
            var course = Db.GF_CourseInfo.Where(x => x.ID == LoginInfo.CourseId);
            string Latitude = "";
            string Longitude = "";
            // The loop keeps the coordinates of the last matching course, or empty strings when no
            // course matches.
            if (course != null)
            {
                foreach (var i in course)
                {
                    Latitude = i.LATITUDE;
                    Longitude = i.LONGITUDE;
                }
            }
            ViewBag.CourseLatitude = Latitude;
            ViewBag.CourseLongitude = Longitude;
            return View();
        }

        #endregion
    }
}
