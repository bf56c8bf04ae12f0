/*
 * Serves the course admin's SMTP settings, SMTP test mail, message-center grid and menu-item
 * screens. Each action first calls AccessModule with its ModuleValues name, which fills the read,
 * add, update and delete flags in ViewBag. The View override of CourseAdminController reads those
 * flags, so the call must come before View. SMTP settings are read and saved per course through
 * Templates, keyed by LoginInfo.CourseId. SendEmail tries posted values with an SmtpClient, the
 * grid actions answer with paging JSON (total, page, records, rows), and every failure is logged
 * through ErrorClass.WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Fenvoria.Models;
using Fenvoria.Repositories;
using System.Net;
using System.Net.Mail;
using ErrorLibrary;
using System.Dynamic;
using System.Net.Configuration;
using System.Data;
using System.Net.Mime;


namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : Controller
    {
        #region SMTP Details

        //this function is used to display Smtp settings details
        [SessionExpireFilter]
        [HttpGet]
        public ActionResult SMTPDetails()
        {
            try
            {
                // Sets the ViewBag rights flags that View reads below; without this call ReadFlag
                // stays null, and null is not "False", so the page would always render.
                AccessModule(ModuleValues.Smtp);
                GF_SMTPSettings obj = new GF_SMTPSettings();
               long courseId = LoginInfo.CourseId;
                Templates templates = new Templates();

                // Only the first settings row of the course is used; with no rows obj keeps its
                // defaults: null strings, port 0 and both SSL flags false.
                List<GF_SMTPSettings> smtp = templates.GetSMTPSettings(courseId);
                ViewBag.orgEditId = courseId;
                ViewBag.isSMTPDetails = true;
                ViewBag.Isedit = "0";
                if (smtp.Count > 0)
                {
                    // Fields are copied one by one, so obj's ID and CourseID stay 0 here; the POST
                    // sets CourseID again from the login.
                    obj.AdminEmail = smtp[0].AdminEmail;
                    obj.FromEmail = smtp[0].FromEmail;
                    obj.SMTPHost = smtp[0].SMTPHost;
                    obj.SMTPPassword = smtp[0].SMTPPassword;
                    obj.SMTPPort = smtp[0].SMTPPort;
                    obj.ReplyEmail = smtp[0].ReplyEmail;
                    obj.SMTPUserName = smtp[0].SMTPUserName;
                    obj.EnableSsl = smtp[0].EnableSsl;
                    obj.EnableTls = smtp[0].EnableTls;
                }
                ViewBag.CourseId = courseId;

                return View(obj);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                // A null action result makes MVC send an empty response, so after a failure the
                // caller gets no page and the error is only in the log.
                return null;
            }
        }

        /// <summary>
        /// To add smtp details for course(organization).
        /// </summary>
        [HttpPost]
        [SessionExpireFilter]
        public ActionResult SMTPDetails(GF_SMTPSettings obj, FormCollection frm)
        {
            // This sits outside the try, so an exception in the rights lookup is not caught here;
            // the flags it sets are read by the View call at the end.
            AccessModule(ModuleValues.Smtp);
            try
            {
                Templates model = new Templates();
                // The course always comes from the login and overwrites any CourseID posted with
                // the form.
                obj.CourseID = LoginInfo.CourseId;
                // SaveSMTP's bool picks the message; a failure or an exception both fall through
                // to redisplay the posted values with the error text.
                bool result = model.SaveSMTP(obj);
                if (result)
                    ViewBag.Message = string.Format("SMTP Details update successfully.");
                else
                    ViewBag.ErrorMessage = "SMTP Details could not be saved.";
            }
            catch (Exception Ex)
            {
                ErrorClass.WriteLog(Ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                ViewBag.ErrorMessage = "SMTP Details could not be saved.";
            }
            return View(obj);
        }

        /// <summary>
        /// To load the email partial view with the given smtp details
        /// </summary>
        /// <param name="partialView">Id of partial view</param>
        /// <param name="from">from email</param>
        /// <param name="host">host</param>
        public ActionResult LoadEmail(string partialView, string from, string host, string password, int port, string username, string EnableSsl, string EnableTls = "")
        {
            // The posted SMTP values are copied into ViewBag for the partial view named by
            // partialView; the request itself chooses which view file renders.
            AccessModule(ModuleValues.Smtp);
            ViewBag.Host = host;
            ViewBag.Password = password;
            ViewBag.Port = port;
            ViewBag.From = from;
            ViewBag.UserName = username;
            ViewBag.EnableSsl = EnableSsl;
            ViewBag.EnableTls = EnableTls;

            return PartialView(partialView);
        }
        /// <summary>
        /// To test smtp
        /// </summary>
        [HttpPost]
        public ActionResult SendEmail(string username, string from, string to, string subject, string body, string host, string password, int port, bool EnableSsl, bool EnableTls = false)
        {
            AccessModule(ModuleValues.Smtp);
            bool isSent = false;
            try
            {

                // Host and a non-zero port are set on a first client; a port of 0 leaves the
                // client's default port in place.
                SmtpClient client = new SmtpClient();
                client.Host = host;
                if (port != 0)
                    client.Port = port;
                // With TLS asked for, the client is replaced by one built from host and port, so
                // this must come before the settings below, which apply to whichever client is
                // kept.
                if (EnableTls)
                    client = new SmtpClient(host, port);
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.Credentials = new NetworkCredential(username, password);
                // Params.TimeOut is 10000 ms, so Send waits at most 10 seconds for the server.
                client.Timeout = Params.TimeOut;

                // SmtpClient has a single EnableSsl switch, so either choice turns it on; for
                // example EnableSsl false with EnableTls true still sets it to true.
                if (EnableSsl || EnableTls)
                {
                    client.EnableSsl = true;
                }
                // Send blocks until the server takes the message or throws; a bad host, a refused
                // login or a time-out all land in the catch and come back as result false.
                client.Send(from, to, subject, body);
                isSent = true;
            }

            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                isSent = false;
            }
            return Json(new { result = isSent });
        }
        #endregion
        #region MessageCenter

        //go to MessagingCenter List Page
        #region MessageCenter List
        [SessionExpireFilter]
        public ActionResult MessagingCenterList()
        {
            AccessModule(ModuleValues.MessageCenter);
            // TempData["Message"] carries text set by an earlier request and is dropped once read
            // here.
            ViewBag.Message = TempData["Message"];
            return View();
        }

        //this function is used to get the online golfer list
        [SessionExpireFilter]
        public ActionResult GetOnlineGolferList(string searchText, string type, string status, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                FenvoriaEntities Db = new FenvoriaEntities();
                GF_Golfer obj = new GF_Golfer();
                int totalRecordsCount = 0;
                // The course ID is passed as text, the user ID and "0" as they stand; a missing
                // page or rows falls back to 1 and 10.
                List<OnLineUsers> onlineGolfers = obj.GetOnlineGolferListByCourseIdList(Convert.ToString(LoginInfo.CourseId), LoginInfo.UserId, "0", type, status, searchText,
                                                      sidx, sord, page ?? 1, rows ?? 10, out totalRecordsCount);
                // total is the page count by ceiling division: 25 records at 10 rows gives (25 +
                // 9) / 10 = 3, and 0 records gives 0. A rows value of 0 divides by zero and ends
                // in the catch. page echoes the raw parameter, so it is null when the request gave
                // none, although page 1 was queried.
                var jsonData = new
                {
                    total = (totalRecordsCount + (rows ?? 10) - 1) / (rows ?? 10),
                    page = page,
                    records = totalRecordsCount,
                    rows = onlineGolfers.ToList(),
                    userdata = "Id"
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
            finally
            {
                Db = null;
            }
        }

        #endregion//Message Center List
        #endregion//Message Center

        #region MenuItem Page

        /// <summary>
        /// To set the menu item filter by category name
        /// </summary>
        /// <param name="eid">Name of category</param>
        [SessionExpireFilter]
        public ActionResult MenuItemList(string eid)
        {
            AccessModule(ModuleValues.ManageFoodItems);
            // A category name in eid becomes that category's ID in TempData["MenuItemFilter"] for
            // a later read; a null or unmatched name stores the string "0", so the value is a long
            // in one case and a string in the other.
            if (eid != null)
            {
                // Both sides are lowercased, so "Drinks" matches "drinks"; when several categories
                // share a name, FirstOrDefault takes one of them.
                GF_Category obj = Db.GF_Category.FirstOrDefault(x => x.Name.ToLower() == eid.ToLower());
                if (obj != null)
                    TempData["MenuItemFilter"] = obj.ID;
                else
                    TempData["MenuItemFilter"] = "0";
            }
            else
            {
                TempData["MenuItemFilter"] = "0";
            }
            return View();
        }

        /// <summary>
        /// Returns one page of sub-categories as JSON; each row carries the plain ID and, in eid,
        /// its encrypted form. Paging and total work as in GetOnlineGolferList.
        /// </summary>
        [SessionExpireFilter]
        public ActionResult GetSubCategoryList(string searchText, long category, long subCategory, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                GF_SubCategory obj = new GF_SubCategory();
                int totalRecordsCount = 0;
                var jsonData = new
                {
                    rows = obj.GetSubCategory(searchText, category, subCategory, sidx, sord, page ?? 1, rows ?? 10, out totalRecordsCount).AsEnumerable().Select(x => new
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Status = x.Status,
                        IsActive = x.IsActive,
                        Category = x.Category,
                        eid = CommonFunctions.EncryptUrlParam(x.ID)
                    }).ToList(),

                    page = page,
                    records = totalRecordsCount,
                    total = (totalRecordsCount + (rows ?? 10) - 1) / (rows ?? 10),
                    userdata = "ID"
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
        /// Changes a food item's status; ChangeFoodItemStatus's bool picks statusText success or
        /// error, obj.Message supplies the text in both cases, and an exception gives a null
        /// result.
        /// </summary>
        [SessionExpireFilter]
        [HttpPost]
        public ActionResult UpdateFoodItemStatus(long id, string status)
        {
            AccessModule(ModuleValues.ManageFoodItems);
            try
            {
                GF_SubCategory obj = new GF_SubCategory();
                return obj.ChangeFoodItemStatus(id, status) ? Json(new { statusText = "success", module = "Food item", task = "update", message = obj.Message }) : Json(new { statusText = "error", module = "Food item", task = "update", message = obj.Message });
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }
        #endregion//MenuItem Page
    }
}
