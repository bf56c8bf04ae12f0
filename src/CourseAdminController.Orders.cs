/*
 * Handles the active-order, incoming-order and promo-code screens. List actions pass grid paging
 * to Order or PromoCode, project each row into an anonymous shape, and wrap the rows with total
 * pages, page and record count. Status-changing actions call AccessModule and then require
 * ViewBag.UpdateFlag to equal "True" before they delegate to Order. Results are reported through
 * api_status and message. List failures are logged through ErrorClass and return null, while
 * status actions put the exception message into api_status.
 */
using ErrorLibrary;
using Fenvoria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Net.Mail;
using Fenvoria.Repositories;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Fenvoria.Controllers
{
    #region Course Admin Controller
    public partial class CourseAdminController : Controller
    {
        #region Orders - Pickup, Kitchen, Delivery

        /// <summary>
        /// Requires the ActiveOrders module, then returns one grid page of orders filtered by
        /// search text, order type and the include option.
        /// </summary>
        [SessionExpireFilter]
        public ActionResult GetViewOrderList(string searchText, string orderType, string orderInclucde, string sidx, string sord, int? page, int? rows)
        {
            AccessModule(ModuleValues.ActiveOrders);
            try
            {
                Order obj = new Order();
                int totalrecords = 0;
                // TimeElapsed is shown as hours:minutes. The hours are TimeElapsed/60 padded to
                // two digits, and the minutes come from the TimeSpan's minute part. For example,
                // 135 gives "02:15" and 1500 gives "25:00", so days never wrap the hours. The
                // ordered items are serialized to JSON text for each row.
                IEnumerable<dynamic> temp = obj
                    .viewOrders(searchText, orderType, orderInclucde, sidx, sord, page ?? 1, rows ?? 10, ref totalrecords)
                    .AsEnumerable()
                    .Select(x =>new{
                        ID=x.orderID,
                        OrderDate = x.OrderDate,
                        TimeElapsed = ((int)(x.TimeElapsed / 60)).ToString("00") + TimeSpan.FromMinutes(x.TimeElapsed).ToString("\\:mm"),
                        UserName = x.golferName,
                        OrderTotal = x.billAmount,
                        KitchenCharge = x.TaxAmount,
                        ServiceCharge = x.GolferPlatformFee,
                        Total= x.Total,
                        item = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(x.itemsOrdered.ToList()),
                        GolferLatitude = x.Latitude,
                        GolferLongitude = x.Longitude,
                        HEXCode = x.HEXColor,
                        OrderType = x.OrderType,
                        orderInclude=x.orderInclude,
                        ReadyStatus=x.ReadyStatus,
                        IsNew=x.IsNew
                    });

                // Uses the same rounded-up page count as elsewhere. Zero records gives (0+9)/10 =
                // 0 pages.
                var jsonData = new
                {
                    total = (totalrecords + (rows ?? 10) - 1) / (rows ?? 10),
                    page = page,
                    records = totalrecords,
                    rows = temp.ToList(),
                    sidx = "ID"
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }
        /// <summary>
        /// Returns the first record for the order, or null when none exists. Either way api_status
        /// is "success"; "fail" is sent only when an exception is caught and logged.
        /// </summary>
        [SessionExpireFilter]
        public ActionResult GetOrderByID(long orderID)
        {
            {
                try
                {
                    Order obj = new Order();
                    List<OrderData> dataList = obj.getOrderByID(orderID);
                    return Json(new { Records = dataList.Count() > 0 ? dataList.FirstOrDefault():null, api_status = "success" }, JsonRequestBehavior.AllowGet);
                }
                catch (Exception ex)
                {
                    ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                    return Json(new { api_status = "fail" }, JsonRequestBehavior.AllowGet);
                }
            }
           
        }

        /// <summary>
        /// Returns the same active course user list that the golfer map adds as pins.
        /// </summary>
        [SessionExpireFilter]
        [HttpGet]
        public ActionResult GetActiveCourseUser()
        {
            {
                try
                {
                    Order obj = new Order();
                    List<ActiveCourseUser> temp = obj.getActiveCourseUser();
                    return Json(new { Records = temp, api_status = "success" }, JsonRequestBehavior.AllowGet);
                }
                catch (Exception ex)
                {
                    ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                    return Json(new { api_status = "fail" }, JsonRequestBehavior.AllowGet);
                }
            }

        }
        /// <summary>
        /// Changes an order's status through Order.changeOrderStatus. This requires the
        /// ActiveOrders module and update rights.
        /// </summary>
        [SessionExpireFilter]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult OrderStatus(long orderID)
        {
            AccessModule(ModuleValues.ActiveOrders);
            // Only the exact string "True" passes. Any other value, including null, returns fail
            // with NoRightMessage.
            if (ViewBag.UpdateFlag != "True")
                return Json(new { api_status = "fail", message = NoRightMessage });
            try
            {
                Order obj = new Order();
                resultSet res = obj.changeOrderStatus(orderID);
                // Reports success whenever no exception occurs. Any error text from the result set
                // is passed back in message.
                return Json(new { api_status = "success", message = res != null ? res.Error : "" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The exception text goes into api_status instead of "fail", and it is not logged.
                return Json(new { api_status = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Order Incomming List

        [SessionExpireFilter]
        public ActionResult ViewIncommingOrderList()
        {
            AccessModule(ModuleValues.ActiveOrders);
            // TempData holds the message for this one read, which hands it to the view.
            ViewBag.Message = TempData["Message"];
            return View();
        }

        [SessionExpireFilter]
        public ActionResult GetViewIncommingOrderList(string searchText, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                Order obj = new Order();
                int totalrecords = 0;
                // Unlike the active list, elapsed time here is shown as the raw value followed by
                // " min".
                IEnumerable<dynamic> temp = obj
                    .viewIncommingOrders(searchText, sidx, sord, page ?? 1, rows ?? 10, ref totalrecords)
                    .AsEnumerable()
                    .Select(x => new
                    {
                        ID = x.orderID,
                        OrderDate = x.OrderDate,
                        TimeElapsed = x.TimeElapsed + " min",
                        UserName = x.golferName,
                        OrderTotal = x.billAmount,
                        KitchenCharge = x.TaxAmount,
                        ServiceCharge = x.GolferPlatformFee,
                        Total = x.Total,
                        item = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(x.itemsOrdered.ToList()),
                        GolferLatitude = x.Latitude,
                        GolferLongitude = x.Longitude,
                        HEXCode = x.HEXColor,
                        orderInclude=x.orderInclude
                    });

                var jsonData = new
                {
                    total = (totalrecords + (rows ?? 10) - 1) / (rows ?? 10),
                    page = page,
                    records = totalrecords,
                    rows = temp.ToList(),
                    sidx = "ID"
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        /// <summary>
        /// Passes the status string through unchanged to AcceptRejectOrdersStatus. Success is
        /// reported whenever no exception occurs.
        /// </summary>
        [SessionExpireFilter]
        [HttpPost]
        public ActionResult AcceptRejectOrders(long orderID, string status)
        {
            AccessModule(ModuleValues.ActiveOrders);
            if (ViewBag.UpdateFlag != "True")
                return Json(new { api_status = "fail", message = NoRightMessage });
            try
            {
                Order obj = new Order();
                resultSet res = obj.AcceptRejectOrdersStatus(orderID, status);
                return Json(new { api_status = "success", message = res != null ? res.Error : "" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { api_status = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [SessionExpireFilter]
        public ActionResult OrdersPickupStatus(long orderID)
        {
            AccessModule(ModuleValues.ActiveOrders);
            if (ViewBag.UpdateFlag != "True")
                return Json(new { api_status = "fail", message = NoRightMessage });
            try
            {
                Order obj = new Order();
                resultSet res = obj.PickupOrdersStatus(orderID);
                // Reports success only when a result set came back with Status 1. A null result or
                // any other status gives fail.
                return Json(new { api_status = res != null && res.Status == 1 ? "success" : "fail", message = res != null ? res.Error : "" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { api_status = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [SessionExpireFilter]
        public ActionResult DeliveryOrdersStatus(long orderID)
        {
            AccessModule(ModuleValues.ActiveOrders);
            if (ViewBag.UpdateFlag != "True")
                return Json(new { api_status = "fail", message = NoRightMessage });
            try
            {
                Order obj = new Order();
                resultSet res = obj.DeliveryOrdersStatus(orderID);
                // Uses the same rule through a nested conditional: a null result or any Status
                // other than 1 gives fail.
                return Json(new { api_status = res != null ? res.Status == 1 ? "success" : "fail" : "fail", message = res != null ? res.Error : "" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { api_status = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Asks for the first page of 10 incoming orders, newest orderID first, only to read the
        /// total count. The rows themselves are discarded. There is no try/catch, so exceptions
        /// reach the framework.
        /// </summary>
        [HttpGet]
        [SessionExpireFilter]
        public ActionResult NewIncommingOrderCount()
        {
            Order obj = new Order();
            int totalrecords = 0;
            obj.viewIncommingOrders(string.Empty, "orderID", "desc", 1, 10, ref totalrecords);
            return Json(new { api_status = "success", Count = totalrecords }, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        [SessionExpireFilter]
        public ActionResult CurrentDayMissedOrderCount()
        {
            Order obj = new Order();
            // The count comes straight from Order.getCurrentDayMissedOrder, and this action has no
            // exception handling.
            long totalrecords = obj.getCurrentDayMissedOrder();
            return Json(new { api_status = "success", Count = totalrecords }, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region Promo Code
        [SessionExpireFilter]
        public ActionResult PromoCodeList()
        {
            // Requires the PromoCode module and passes any TempData message to the list view.
            AccessModule(ModuleValues.PromoCode);
            ViewBag.Message = TempData["Message"];
            return View();
        }

        [SessionExpireFilter]
        public ActionResult GetPromoCodeList(string searchText, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                PromoCode obj = new PromoCode();
                int totalrecords = 0;
                // EID carries the encrypted ID used in edit links, and PromoCodeAddEdit turns it
                // back into an ID with DecryptUrlParam.
                IEnumerable<dynamic> temp = obj
                    .GetPromoCode(searchText, sidx, sord, page ?? 1, rows ?? 10, ref totalrecords)
                    .AsEnumerable()
                    .Select(x => new
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Code = x.PromoCode,
                        ExpiryDate = x.ExpiryDate,
                        DiscountType = x.DiscountType,
                        ReferenceID = x.ReferenceID,
                        CourseID = x.CourseID,
                        NoOfUseEveryUser = x.NoOfUseEveryUser,
                        IsUserCanShare = x.IsUserCanShare,
                        ReferenceType = x.ReferenceType,
                        ValidityType = x.ValidityType,
                        ValidityOption = x.ValidityOption,
                        Status = x.Status, EID = Fenvoria.Models.CommonFunctions.EncryptUrlParam(x.ID)
                    });

                var jsonData = new
                {
                    total = (totalrecords + (rows ?? 10) - 1) / (rows ?? 10),
                    page = page,
                    records = totalrecords,
                    rows = temp.ToList(),
                    sidx = "ID"
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        [SessionExpireFilter]
        public ActionResult PromoCodeAddEdit(string eid)
        {
            AccessModule(ModuleValues.PromoCode);
            // The encrypted id from the URL is decoded to the numeric key used for both the
            // PromoCode instance and the record lookup.
            long GF_PromoCodeID = Fenvoria.Models.CommonFunctions.DecryptUrlParam(eid);
            PromoCode obj = new PromoCode(GF_PromoCodeID);
            GF_PromoCode rwObj = obj.GetPromoCodeByID(GF_PromoCodeID);
            // The discount dropdown uses Tag as the value and Name as the text, preselecting the
            // record's DiscountType. The menu item list preselects ReferenceID.
            ViewBag.DiscountType = new SelectList(DiscountType.GetDiscountType(), "Tag", "Name", rwObj.DiscountType);
            ViewBag.MenuItemList = new SelectList(obj.GetMenuItemList(), "ID", "Name", rwObj.ReferenceID);
            ViewBag.IsLoginUser = false;
            return View(rwObj);
        }
        #endregion
    }
    #endregion
}
