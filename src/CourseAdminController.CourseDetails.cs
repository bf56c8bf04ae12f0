/*
 * Serves a course admin's pages for the logged-in course, found by LoginInfo.CourseId. The GET
 * CoursesUpdate fills dropdown lists in ViewBag and loads the course row as the model. The two
 * POSTs, CoursesUpdate and CourseSetting, force the partnership status to Partner and hand the
 * posted entity to a Course update method. Both store their outcome in TempData and redirect to
 * the GET action, which copies those values into ViewBag. ViewOrderList puts the course's
 * coordinates into ViewBag, with empty strings where a coordinate is missing.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Fenvoria.Models;


namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : Controller
    {   
        /// <summary>
        /// The page of the logged-in course's details and settings, with the messages the POSTs left.
        /// </summary>
        [SessionExpireFilter]
        public ActionResult CoursesUpdate()
        {
            AccessModule(ModuleValues.Course);
            Course objCourseobj = new Course();
            ViewBag.Users = new SelectList(objCourseobj.GetCourseUser(), "ID", "Name");
            ViewBag.Partner = new SelectList(PartershipStatus.GetPartnerShipStatus(), "Tag", "Name");
            ViewBag.county = new SelectList(objCourseobj.GetAllActiveCounties(), "COUNTY_NAME", "COUNTY_NAME");
            ViewBag.CountryLIST = new SelectList(objCourseobj.GetAllActiveCountiesCourse(), "COUNTRY_NAME", "COUNTRY_NAME");
            ViewBag.State = new SelectList(objCourseobj.GetState(), "ID", "Name");
            // Convert.ToString turns an absent TempData entry into an empty string, so these three
            // values are never null after a direct GET.
            ViewBag.coursedetMessage = Convert.ToString(TempData["coursedetMessage"]);
            ViewBag.courseSettings = Convert.ToString(TempData["courseSettings"]);
            ViewBag.ActiveDive = Convert.ToString(TempData["ActiveDive"]);
            // Unlike the entries above, this one is not converted, so it stays null when no POST
            // stored an error.
            ViewBag.ErrorMessage = TempData["ErrorMessage"];
            // FirstOrDefault gives null when no row has the session's course ID, and the view then
            // receives a null model.
            return View(Db.GF_CourseInfo.FirstOrDefault(x => x.ID == LoginInfo.CourseId));
        }

         [HttpPost]
        [SessionExpireFilter]
        public ActionResult CoursesUpdate(GF_CourseInfo objCourse)
        {
            try
            {
                AccessModule(ModuleValues.Course);
                Course objCourseobj = new Course();
                // The posted partnership status is replaced with Partner whatever the form sent.
                objCourse.PartnershipStatus = PartershipStatus.Partner;
                // The success message is set only when the update returns true. A false result
                // leaves no message and no error, and the redirect still happens.
                if (objCourseobj.updateCourseInfoByCourseAdmin(objCourse))
                {
                    TempData["coursedetMessage"] = "Course details submitted successfully.";
                    ViewBag.Users = new SelectList(objCourseobj.GetCourseUser(), "ID", "Name");
                    ViewBag.Partner = new SelectList(PartershipStatus.GetPartnerShipStatus(), "Tag", "Name");
                    ViewBag.county = new SelectList(objCourseobj.GetAllActiveCounties(), "COUNTY_NAME", "COUNTY_NAME");
                    ViewBag.CountryLIST = new SelectList(objCourseobj.GetAllActiveCountiesCourse(), "COUNTRY_NAME", "COUNTRY_NAME");
                    ViewBag.State = new SelectList(objCourseobj.GetState(), "ID", "Name");
                }
            }
            catch (DbEntityValidationException ex)
            {
                // The same base exception is logged once for each entity that has validation
                // errors, together with the current request.
                foreach (var entityError in ex.EntityValidationErrors)
                {
                    ErrorLibrary.ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                }
                // TempData carries the message over the redirect to the GET action.
                TempData["ErrorMessage"] = ex.Message;
            }
            // Any non-empty success message is copied into ViewBag, and otherwise an empty string
            // is used.
            if (!string.IsNullOrEmpty(Convert.ToString(TempData["coursedetMessage"])))
            {
                ViewBag.coursedetMessage = TempData["coursedetMessage"];
            }
            else
            {
                ViewBag.coursedetMessage = "";
            }
            return RedirectToAction("CoursesUpdate");
        }
        #region<CourseSetting>
        [SessionExpireFilter]
        [HttpPost]
        public ActionResult CourseSetting(GF_CourseInfo objCourse)
         {
             AccessModule(ModuleValues.ManageSettings);
            try
            {
                Course objCourseobj = new Course();
                // As in the details POST, the partnership status is forced to Partner before
                // saving.
                objCourse.PartnershipStatus = PartershipStatus.Partner;
                if(objCourseobj.updateCourseSettingsbyCourseAdmin(objCourse))
                {
                    TempData["courseSettings"] = "Course Setting saved successfully.";
                    ViewBag.Users = new SelectList(objCourseobj.GetCourseUser(), "ID", "Name");
                    ViewBag.Partner = new SelectList(PartershipStatus.GetPartnerShipStatus(), "Tag", "Name");
                    ViewBag.county = new SelectList(objCourseobj.GetAllActiveCounties(), "COUNTY_NAME", "COUNTY_NAME");
                    ViewBag.CountryLIST = new SelectList(objCourseobj.GetAllActiveCountiesCourse(), "COUNTRY_NAME", "COUNTRY_NAME");
                    ViewBag.State = new SelectList(objCourseobj.GetState(), "ID", "Name");
                }
             }
             catch (DbEntityValidationException ex)
             {
                 foreach (var entityError in ex.EntityValidationErrors)
                 {
                     ErrorLibrary.ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                 }
                 // Only entity validation failures are caught here, and their message reaches the
                 // GET page as ErrorMessage.
                 TempData["ErrorMessage"] = ex.Message;
             }
            // This is set whether or not the save worked, so the GET action always passes
            // "coursesetting" on as ViewBag.ActiveDive after this POST.
            TempData["ActiveDive"] = "coursesetting";
             return RedirectToAction("CoursesUpdate");
         }
        #endregion

         [SessionExpireFilter]
         public ActionResult ViewOrderList()
         {
             AccessModule(ModuleValues.ActiveOrders);
             ViewBag.Message = TempData["Message"];
             // The queried row is used directly below with no null check, so a course must exist
             // for LoginInfo.CourseId.
             var lstCource = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == LoginInfo.CourseId);
             // Converting to a string lets a null coordinate and an empty one be tested the same
             // way. Either one yields "" in ViewBag.
             if(!string.IsNullOrEmpty(Convert.ToString(lstCource.LATITUDE)))
             {
                 ViewBag.Lattitude = lstCource.LATITUDE;
             }
             else
             {
                 ViewBag.Lattitude = "";
             }
             if(!string.IsNullOrEmpty(Convert.ToString(lstCource.LONGITUDE)))
             {
                 ViewBag.Longitude = lstCource.LONGITUDE;
             }
             else
             {
                 ViewBag.Longitude = "";
             }
             return View();
         }
         
    }
}
