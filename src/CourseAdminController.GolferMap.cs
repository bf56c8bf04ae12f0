/*
 * Serves the course admin's golfer map and messaging screens as JSON. Hole markers come from the
 * course builder record marked LoadOriginal. Golfer grids are paged through
 * GF_Golfer.GetGolferByCourseIdList. Messages are posted to the golfer API service or read back a
 * page at a time through Course.GetMsgsfromGolfer. RefreshGolfersOnMap joins golfers, each with
 * hole status and a pin colour based on idle time, and active course users into one JSON string
 * built by hand, and also puts the course coordinates in ViewBag. Every action scopes its data to
 * the session's LoginInfo.CourseId or LoginInfo.UserId.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using Fenvoria.Models;
using ErrorLibrary;
namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : Controller
    {
        /// <summary>
        /// Returns one marker per hole-detail row of the logged-in course's LoadOriginal builder
        /// record. When no such record exists, the JSON carries golfers as null rather than an
        /// empty array.
        /// </summary>
        public ActionResult GetCourseHoleDetails()
        {
            long cID = LoginInfo.CourseId;
            var courseBuilderID = Db.GF_CourseBuilder.FirstOrDefault(x => x.CourseID == cID && x.CoordinateType == CoordinateType.LoadOriginal);
            var courseRec = Db.GF_CourseBuilderRecDates.FirstOrDefault(x => x.RecDate == DateTime.Now);
            // ToList loads every GF_CourseBuilderHolesDetail row first, so the CourseBuilderID
            // filter and the projection both run in memory. This lets the projection call
            // GetFullDragItemType and Convert.ToString freely. The hole number is sent twice: once
            // inside the display text and once on its own as a string.
            var golferList = courseBuilderID == null ? null
                              : Db.GF_CourseBuilderHolesDetail.ToList().Where(x => x.CourseBuilderID == courseBuilderID.ID)
                                  .Select(x => new { detail = "Hole Number: " + Convert.ToString(x.HoleNumber), lat = x.Latitude, lng = x.Longitude, dragItemType = Models.DragItemType.GetFullDragItemType(x.DragItemType), holeNumber = Convert.ToString(x.HoleNumber) }).ToList();
            var golferResult = new { golfers = golferList };
            return Json(golferResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Takes grid-style paging arguments (search text, sort column, sort order, page, rows). A
        /// missing page becomes 1 and missing rows becomes 10.
        /// </summary>
        [SessionExpireFilter]
        public ActionResult GetGophieViewList(string searchText, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                FenvoriaEntities Db = new FenvoriaEntities();
                GF_Golfer objGolfer = new GF_Golfer();
                int totalRecordsCount = 0;
                // totalRecordsCount is filled through the out parameter with the full match count,
                // not just the size of the returned page.
                var golferList = objGolfer.GetGolferByCourseIdList(Convert.ToString(LoginInfo.CourseId), searchText, sidx, sord, page ?? 1, rows ?? 10, out totalRecordsCount);
                if (golferList != null)
                {
                    // Rounds the page count up with integer arithmetic. For example, 23 records at
                    // 10 rows gives (23+10-1)/10 = 3, and 20 records gives 29/10 = 2.
                    int? totalPages = ((totalRecordsCount + (rows ?? 10)) - 1) / (rows ?? 10);
                    var golferResult = new { total = totalPages, page = page, records = totalRecordsCount, golfers = golferList.ToList(), id = "Id" };
                    return Json(golferResult, JsonRequestBehavior.AllowGet);
                }
                // A null list from the lookup is sent as a JSON null instead of an empty grid.
                return Json(null, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Logs the innermost exception with the current request. Returning null makes MVC
                // send an empty response body.
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
            finally
            {
                Db = null;
            }
        }

        /// <summary>
        /// Posts an admin's message to the golfer API's SendMessage endpoint, and requires the
        /// AllRights module.
        /// </summary>
        [HttpPost]
        public ActionResult GetGolferData(string msgfrom, string msgto, string msg, string IsMessagesFromGolfer, string IsMessagesToGolfer)
        {
            AccessModule(ModuleValues.AllRights);
            string sendMessageUrl = ConfigClass.GolferApiService + GolferApiName.MsgGolfers + "SendMessage";
            // Each caller-supplied value is URL-encoded so that characters like & or = inside a
            // message cannot split the form body. The two direction flags are always sent as 0 and
            // 1.
            string filterParam = "MsgFrom=" + HttpUtility.UrlEncode(msgfrom) + "&MsgToList=" + HttpUtility.UrlEncode(msgto) + "&Message=" + HttpUtility.UrlEncode(msg) + "&IsMessagesFromGolfer=0&IsMessagesToGolfer=1";
            MyWebRequest request = new MyWebRequest(sendMessageUrl, "POST", filterParam);
            // The service's reply is not examined: status true is returned whenever GetResponse
            // does not throw.
            request.GetResponse();
            return Json(new { status = true });
        }

        /// <summary>
        /// Returns one page of a golfer's message thread for the logged-in user. The page size
        /// comes from ConfigClass.MessageListingPageSize.
        /// </summary>
        [HttpPost]
        public ActionResult GetGolferMessages(string id, string PgNo, string MsgTo)
        {
            AccessModule(ModuleValues.GopherView);
            Course objCourse = new Course();
            int TotalRecords = 0;
            int RecordsPerPage = ConfigClass.MessageListingPageSize;
            // Element ids may arrive prefixed, as in "chat_42". Removing the prefix leaves "42"
            // for Convert.ToInt64, which would throw on the prefixed text.
            if (id.Contains("chat_"))
            {
                id = id.Replace("chat_", "");
            }
            // PgNo is parsed with Convert.ToInt32, so text that is not numeric throws here.
            var objItems = objCourse.GetMsgsfromGolfer(Convert.ToInt64(id), LoginInfo.UserId, Convert.ToInt32(PgNo), RecordsPerPage, out TotalRecords, MsgTo, false, "G", false);
            // Converts to decimal before dividing so the ceiling counts a partial last page. For
            // example, 45 messages at 20 per page gives 2.25, which becomes 3 pages.
            var json = new { totalPages = Math.Ceiling(Convert.ToDecimal(TotalRecords) / RecordsPerPage), Items = objItems };
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        [SessionExpireFilter]
        public ActionResult RefreshGolfersOnMap()
        {
            CheckIdealUsers();
            ViewBag.courseLoginId = LoginInfo.UserId;
            ViewBag.CourseLoginName = LoginInfo.FirstName;

            var objGolfer = new GF_Golfer();
            int totalRecordsCount = 0;
            // Passes empty search and sort values and 0 for both page and rows. Every returned
            // golfer becomes a map pin below.
            var golferList = objGolfer.GetGolferByCourseIdList(Convert.ToString(LoginInfo.CourseId), "", "", "", 0, 0, out totalRecordsCount);
            string jsonString = "";
            long counter = 0;//for counting golfer and employee records.
            if (golferList != null)
            {
                foreach (var golfer in golferList)
                {
                    string hole = "";
                    string HoleTimerInterval = "";
                    string sCurrentHoleTime = "";
                    string totalMinutes = "";
                    string roundStatus = "";
                    long lastIdleTime = 0;
                    Dictionary<string, string> hole_Time_list = new Dictionary<string, string>();

                    // Fills the hole, current hole time, idle time, total timer, per-hole times,
                    // round status and total minutes for this golfer.
                    CommonFunctions.GetGolferHoleInformation(LoginInfo.CourseId, golfer.Id, out hole, out sCurrentHoleTime, out lastIdleTime, out HoleTimerInterval, out hole_Time_list, out roundStatus, out totalMinutes);

                    // Compares against the exact status text. Before a round starts, the label
                    // shows total time. Once a round is under way, it shows the current hole's
                    // time instead.
                    if (roundStatus == "No round started yet.")
                    {
                        // Only in this branch is "0" treated as no hole. In the started branch,
                        // only an empty value shows n.a.
                        if (hole == "" || hole == "0")
                        {
                            hole = "Hole: n.a. (No round started yet)";
                        }
                        else
                        {
                            hole = "Hole: " + hole + " (No round started yet)";
                        }

                        if (HoleTimerInterval == "")
                        {
                            HoleTimerInterval = "Total Time: n.a.";
                        }
                        else
                        {
                            HoleTimerInterval = "Total Time: " + HoleTimerInterval;
                        }
                    }
                    else
                    {
                        if (hole == "")
                        {
                            hole = "Hole: ";
                            hole += "n.a.";
                        }
                        else
                        {
                            hole = "Hole: " + hole;
                        }

                        if (sCurrentHoleTime == "")
                        {
                            HoleTimerInterval = "Current Hole Time: n.a.";
                        }
                        else
                        {
                            HoleTimerInterval = "Current Hole Time: " + sCurrentHoleTime;
                        }
                    }

                    // New conditions for pin color
                    String pinType = "blue";
                    // Depends on the label built above. A golfer whose round has not started is
                    // always blue, whatever the idle time.
                    if (hole.Contains("No round started yet"))
                    {
                        pinType = "blue";
                    }
                    else
                    {
                        // Thresholds on lastIdleTime: 21 or more is red, 16 to 20 is orange, and
                        // 15 or less is green. For example, 18 gives orange and 15 gives green.
                        if (lastIdleTime > 20)
                        {
                            pinType = "red";
                        }
                        else if (lastIdleTime > 15)
                        {
                            pinType = "orange";
                        }
                        else
                        {
                            pinType = "green";
                        }
                    }

                    // Double quotes are removed from the name and the name is HTML-encoded before
                    // it goes inside the JSON string literal. The hole and timer lines are
                    // appended as built and joined with <br> tags for the pin's popup.
                    string strTitle = HttpUtility.HtmlEncode(golfer.Admin_Name.Replace("\"", "")) + "<br>" + hole + "<br>" + HoleTimerInterval;

                    // The first entry opens {"golfers":[ and each later entry is prefixed with a
                    // comma. The closing ]} is added only after both loops, and only when counter
                    // is above zero.
                    if (jsonString == "")
                    {
                        // Golfer lat and lng are written as bare numbers, while the course-user
                        // entries below write them as quoted strings. Name has its spaces removed.
                        jsonString = "{\"golfers\":[" +
                           "{\"Title\": \"" + strTitle + "\"," +
                           "\"Id\": " + golfer.Id + ", " +
                           "\"Name\": \"" + HttpUtility.HtmlEncode(golfer.Admin_Name.Replace(" ", "")) + "\", " +
                           "\"lat\": " + golfer.Admin_Latitude + ", " +
                           "\"lng\": " + golfer.Admin_Longitude + ", " +
                           "\"type\": \"" + pinType + "\" }";
                    }
                    else
                    {
                        jsonString = jsonString + ",{\"Title\": \"" + strTitle + "\"," +
                               "\"Id\": " + golfer.Id + ", " +
                               "\"Name\": \"" + HttpUtility.HtmlEncode(golfer.Admin_Name.Replace(" ", "")) + "\", " +
                               "\"lat\": " + golfer.Admin_Latitude + ", " +
                               "\"lng\": " + golfer.Admin_Longitude + ", " +
                               "\"type\": \"" + pinType + "\" }";
                    }
                }
            }

            // Get active course users
            Order objOrder = new Order();
            // Active course users are appended to the same golfers array as the golfers.
            List<ActiveCourseUser> activeCourseList = objOrder.getActiveCourseUser();
            if (activeCourseList.Count > 0)
            {
                // The admin record is fetched once so the loop can leave out the admin's own
                // entry.
                var admin_rec = CommonFunctions.GetCourseAdmin();
                foreach (ActiveCourseUser currUser in activeCourseList)
                {
                    //skip current user.
                    if (currUser.Id == admin_rec.ID)
                        continue;
                    string strTitle = HttpUtility.HtmlEncode(currUser.Name.Replace("\"", ""));
                    if (jsonString == "")
                    {
                        // Here type carries the user's UserType instead of a pin colour.
                        jsonString = "{\"golfers\":[" +
                           "{\"Title\": \"" + strTitle + "\"," +
                           "\"Id\": " + currUser.Id + ", " +
                           "\"Name\": \"" + HttpUtility.HtmlEncode(currUser.Name.Replace(" ", "")) + "\", " +
                           "\"lat\": \"" + currUser.Latitude + "\", " +
                           "\"lng\": \"" + currUser.Longitude + "\", " +
                           "\"type\": \"" + currUser.UserType + "\" }";
                    }
                    else
                    {
                        jsonString = jsonString + ",{\"Title\": \"" + strTitle + "\"," +
                               "\"Id\": " + currUser.Id + ", " +
                               "\"Name\": \"" + HttpUtility.HtmlEncode(currUser.Name.Replace(" ", "")) + "\", " +
                               "\"lat\": \"" + currUser.Latitude + "\", " +
                               "\"lng\": \"" + currUser.Longitude + "\", " +
                               "\"type\": \"" + currUser.UserType + "\" }";
                    }
                }
            }

            // The reported length adds golfers to active users whose Id differs from
            // LoginInfo.UserId. The loop above instead skipped by admin_rec.ID.
            long countGolfer = 0;
            if (golferList != null)
            {
                countGolfer = golferList.Count();
            }
            long countEmployee = 0;
            if (activeCourseList != null)
            {
                countEmployee = activeCourseList.Count(x => x.Id != LoginInfo.UserId);
            }
            counter = countGolfer + countEmployee;
            // With no records, jsonString stays empty and no brackets are added, so golfers is
            // sent as empty text.
            if (counter > 0)
            {
                jsonString += @"]}";
            }
            ViewBag.viewGolferLengthRefresh = counter;

            ViewBag.viewEmployeeRefresh = jsonString;
            ViewBag.CourseLogin = LoginInfo.FirstName;

            // Get Course info start
            var CourseList = Db.GF_CourseInfo.Where(x => x.ID == LoginInfo.CourseId);
            string iLatitude = "";
            string iLongitude = "";
            // If several rows match, the loop keeps the last one's coordinates. If none match,
            // both stay empty strings.
            if (CourseList != null)
            {
                foreach (var item in CourseList)
                {
                    iLatitude = item.LATITUDE;
                    iLongitude = item.LONGITUDE;
                }
            }

            ViewBag.CourseLatitude = iLatitude;
            ViewBag.CourseLongitude = iLongitude;
            // Get Course info end

            var result = new
            {
                status = "true",
                golfers = jsonString,
                golferLength = counter
            };

            // golfers is the hand-built JSON text sent as a string value, so the client must parse
            // it a second time.
            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
