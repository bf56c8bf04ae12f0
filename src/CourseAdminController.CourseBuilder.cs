/*
 * Builds the ViewBag for the course builder page. It first settles which course to show: the
 * selected course, or else the logged-in clubhouse's lowest-ID course that is not deleted. It then
 * passes that course's coordinates and id to the view. It also passes recurring-date values that
 * an earlier request left in session, and clears some of those session keys so they show only
 * once.
 */
namespace Fenvoria.Controllers
{
    using Fenvoria.Models;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public partial class CourseAdminController : Controller
    {
        // GET: CourseAdmin
        [HttpGet]
        [SessionExpireFilter]
        public ActionResult CourseBuilder()
        {
            Int64 courseID=SelectedCourseID;
            // A value of 0 means no course is selected. In that case the lookup falls back to the
            // clubhouse's first course by ID, and if none is found courseID stays 0.
            if (courseID == 0)
            {
                var course = Db.GF_CourseInfo.OrderBy(x=> x.ID).Where(x => x.ClubHouseID == LoginInfo.CourseId && x.Status != StatusType.Delete).FirstOrDefault();
                if (course != null)
                {
                    courseID = course.ID;
                }
            }

            AccessModule(ModuleValues.CourseBuilder);

            var selectedCourse = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == courseID);

            // Convert.ToString turns a null course or a null coordinate into "", so the view gets
            // an empty string instead of null.
            if (!String.IsNullOrEmpty(Convert.ToString(selectedCourse != null ? selectedCourse.LATITUDE : "")))
            {
                ViewBag.Lattitude = selectedCourse.LATITUDE;
            }
            else { ViewBag.Lattitude = ""; }
            if (!String.IsNullOrEmpty(Convert.ToString(selectedCourse != null ? selectedCourse.LONGITUDE : "")))
            {
                ViewBag.Longitude = selectedCourse.LONGITUDE;
            }
            else { ViewBag.Longitude = ""; }

            ViewBag.CourseId = courseID;
            // The status dropdown starts with the entry whose Tag is "P" selected.
            ViewBag.Status = new SelectList(ApproveStatusType.GetStatusTypeList(), "Tag", "Name", "P");

            String RecurringTempMsg = "";
            String RecurringTempDatesForSubmit = "";
            String RecurringDescription = "";
            String RecurringCourseBuilderId = "";

            if (!String.IsNullOrEmpty(Convert.ToString(Session["RecurringTempMsg"])))
            {
                RecurringTempMsg = Convert.ToString(Session["RecurringTempMsg"]);
            }
            if (!String.IsNullOrEmpty(Convert.ToString(Session["RecurringTempDates"])))
            {
                // The dates are copied to a separate key that is not cleared below, so they
                // survive the clearing of RecurringTempDates. The view gets only a marker text,
                // not the dates themselves.
                Session["RecurringTempDatesForSubmit"] = Session["RecurringTempDates"];
                RecurringTempDatesForSubmit = "Dates in session";
            }
            if (!String.IsNullOrEmpty(Convert.ToString(Session["RecurringDescriptionForSubmit"])))
            {
                RecurringDescription = Convert.ToString(Session["RecurringDescriptionForSubmit"]);
            }
            if (!String.IsNullOrEmpty(Convert.ToString(Session["RecurringCourseBuilderId"])))
            {
                RecurringCourseBuilderId = Convert.ToString(Session["RecurringCourseBuilderId"]);
            }
            // These keys are cleared so the message and id show only on this request.
            // RecurringDescriptionForSubmit and RecurringTempDatesForSubmit are left in session.
            Session["RecurringTempMsg"] = null;
            Session["RecurringTempDates"] = null;
            Session["RecurringCourseBuilderId"] = null;

            if (RecurringTempMsg.Length > 0)
            {
                ViewBag.RecDateMsg = RecurringTempMsg;
            }
            else
            {
                ViewBag.RecDateMsg = "";
            }

            if (RecurringTempDatesForSubmit.Length > 0)
            {
                ViewBag.RecDates = RecurringTempDatesForSubmit;
            }
            else
            {
                ViewBag.RecDates = "";
            }

            if (RecurringDescription.Length > 0)
            {
                ViewBag.RecDescripton = RecurringDescription;
            }
            else
            {
                ViewBag.RecDescripton = "";
            }

            if (RecurringCourseBuilderId.Length > 0)
            {
                bool validRecurringCourseBuilderId = false;
                Db.Dispose();
                // The following lookup runs on a freshly created context.
                Db = new FenvoriaEntities();
                GF_CourseBuilder searchRecurringCourseBuilderId = Db.GF_CourseBuilder.Where(x => x.CoordinateType == CoordinateType.LoadOriginal && x.CourseID == courseID && x.Status == StatusType.Active && x.BuildBy == UserType.CourseAdmin).FirstOrDefault();
                if (searchRecurringCourseBuilderId != null)
                {
                    // A session value that is not numeric makes Convert.ToInt64 throw a
                    // FormatException.
                    if (searchRecurringCourseBuilderId.ID == Convert.ToInt64(RecurringCourseBuilderId))
                    {
                        validRecurringCourseBuilderId = true;
                    }
                }
                // For example, if the session holds "42" and the active LoadOriginal builder has
                // ID 42, the view gets "0000". If that builder has ID 17, or there is none, the
                // view gets "42".
                if (!validRecurringCourseBuilderId)
                {
                    ViewBag.CourseBuilderId = RecurringCourseBuilderId;
                }
                else
                {
                    ViewBag.CourseBuilderId = "0000";
                }
            }
            else
            {
                // "0" means no recurring builder id was found in session.
                ViewBag.CourseBuilderId = "0";
            }

            return View();
        }

    }
}
