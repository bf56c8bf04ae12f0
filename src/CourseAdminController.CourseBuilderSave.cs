/*
 * AJAX endpoints behind the course builder screen check builder titles and whether an original
 * layout exists, pass a builder and its holes to GF_CourseBuilder.SaveCourseBuilder, and vet
 * recurring dates. Each resolves the course from SelectedCourseID, falling back to
 * LoginInfo.CourseId when it is 0, and the lookups replace the shared Db with a fresh
 * FenvoriaEntities that the using block disposes. CheckRecurringDates does not answer in JSON: it
 * leaves the accepted dates, description, builder ID, title and a message in Session and redirects
 * to the CourseBuilder action. The JSON endpoints log failures and report a false _success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Fenvoria.Models;
using Newtonsoft.Json;
namespace Fenvoria.Controllers 
{ 
    public partial class CourseAdminController : Controller
    {
        #region CourseBuilder

        [HttpPost]
        [SessionExpireFilter]
        public ActionResult CheckCourseBuildTitle(string title, string CourseBuilderId = "0")
        {
            bool _success = false;
            string _message = "";

            // When SelectedCourseID is 0 the logged-in admin's own course is checked instead.
            long _courseID = SelectedCourseID == 0 ? LoginInfo.CourseId : SelectedCourseID;

            try
            {
                long intCourseBuilderid = 0;
                List<GF_CourseBuilder> lstCourseBuilderDetail = new List<GF_CourseBuilder>();

                // Replaces the controller's Db with a new context that is disposed as soon as the
                // query has run.
                using (Db = new FenvoriaEntities())
                {
                    try
                    {
                        // A non-numeric CourseBuilderId throws here and falls back to 0, which
                        // checks the title as if for a new builder.
                        intCourseBuilderid = Convert.ToInt64(CourseBuilderId);
                    }
                    catch 
                    {                        
                        intCourseBuilderid = 0;
                    }

                    // When editing an existing builder, that builder is excluded so keeping its
                    // own unchanged title is not a clash; deleted builders never count. Renaming
                    // builder 7 to a title held only by builder 7 therefore succeeds.
                    if (intCourseBuilderid > 0)
                    {
                        lstCourseBuilderDetail = (from x in Db.GF_CourseBuilder
                                                  where x.CourseID == _courseID &&
                                                  x.Status != StatusType.Delete &&
                                                  x.Title == title &&
                                                  x.ID != intCourseBuilderid
                                                  select x).ToList();
                    }
                    else
                    {
                        lstCourseBuilderDetail = (from x in Db.GF_CourseBuilder
                                                  where x.CourseID == _courseID &&
                                                  x.Status != StatusType.Delete &&
                                                  x.Title == title
                                                  select x).ToList();
                    }                    
                }

                // Any other live builder of the same course with this title makes the check fail
                // with the message below.
                if (lstCourseBuilderDetail.Count > 0)
                {
                    _success = false;
                    _message = "Title already exists.";
                }
                else
                {
                    _success = true;
                }
            }
            catch (Exception ex)
            {
                _success = false;
                // _message carries ToString of the inner exception when there is one, otherwise of
                // the exception itself.
                ErrorLibrary.ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request); _message = (ex.InnerException ?? ex).ToString();
            }

            var result = new { _success, _message };
            return Json(result);
        }

        [SessionExpireFilter]
        [HttpPost]
        public ActionResult CheckCourseBuildOrignal()
        {
            bool _success = false;
            string _message = "";

            long _courseID = SelectedCourseID == 0 ? LoginInfo.CourseId : SelectedCourseID;

            try
            {
                List<GF_CourseBuilder> lstCourseBuilderDetail = new List<GF_CourseBuilder>();

                using (Db = new FenvoriaEntities())
                {                   
                    // Reports _success true when the course has at least one non-deleted builder
                    // with the LoadOriginal coordinate type, and false otherwise.
                    lstCourseBuilderDetail = (from x in Db.GF_CourseBuilder
                                              where x.CourseID == _courseID &&
                                              x.Status != StatusType.Delete &&
                                              x.CoordinateType == CoordinateType.LoadOriginal
                                              select x).ToList();
                }

                if (lstCourseBuilderDetail.Count > 0)
                {
                    _success = true;
                }
            }
            catch (Exception ex)
            {
                _success = false;
                ErrorLibrary.ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request); 
                _message = (ex.InnerException ?? ex).ToString();
            }

            var result = new { _success };
            return Json(result);
        }

        [HttpPost]        
        [SessionExpireFilter]
        public ActionResult CourseBuilder(string buildBy, Int64 courseid, string golferComments, string title, string coordinateType, string dateFrom, string dateTo, string CourseBuilderId, string status, string holesDetail, string callfrom)
        {
          
            bool _success = false;
            string _message = "";
            long _intCourseBuilderId = 0;
            try
            {
                GF_CourseBuilder _objCourseBulilder = new GF_CourseBuilder();
                // holesDetail is a JSON array deserialized into courseHoleDetail items; malformed
                // JSON throws before anything is saved and is reported through the catch.
                var _lstHoleDetail = JsonConvert.DeserializeObject<List<courseHoleDetail>>(holesDetail);
                string _strMessage = "";
                // All persisting is delegated to SaveCourseBuilder on a new GF_CourseBuilder; its
                // message and the builder ID come back through out parameters, and _success
                // becomes true only if it returns without throwing.
                _objCourseBulilder.SaveCourseBuilder(buildBy, courseid, golferComments, title, coordinateType, dateFrom, dateTo, CourseBuilderId, status, _lstHoleDetail, callfrom,out _strMessage, out _intCourseBuilderId);

                _success = true;

             
                _message = _strMessage;
            }
            catch (Exception ex)
            {
                _success = false;
                ErrorLibrary.ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request); 
                _message = (ex.InnerException ?? ex).ToString();
            }
            // The builder ID is returned next to the flag and message, so a newly created
            // builder's ID reaches the caller.
            var result = new { _success, _message, _intCourseBuilderId };
            return Json(result);
        }

        [SessionExpireFilter]
        [HttpGet]
        public ActionResult CheckRecurringDates(string RecurringDates = "", string RecDateDescription = "", string courseBuilderId = "0", string coursebuildertitle = "")
        {
            string _Message = "";

            long _courseID = SelectedCourseID == 0 ? LoginInfo.CourseId : SelectedCourseID;

            long _intCourseBuilderId = 0;

            try
            {
                // The value Close skips every check and leaves the earlier Session dates
                // untouched; only the title, builder ID and an empty message are written at the
                // end.
                if (RecurringDates != "Close")
                {
                    // A fresh check first clears every Session key, so a failed check leaves no
                    // dates over from an earlier one.
                    Session["RecurringTempMsg"] = null;
                    Session["RecurringTempDates"] = null;
                    Session["RecurringTempDatesForSubmit"] = null;
                    Session["RecurringDescriptionForSubmit"] = null;
                    Session["RecurringCourseBuilderId"] = null;
                    Session["coursebuildertitle"] = null;
                    
                    using (Db = new FenvoriaEntities())
                    {
                        // An empty, zero or non-numeric courseBuilderId leaves the ID at 0, which
                        // is treated as a new builder.
                        if (!string.IsNullOrEmpty(courseBuilderId))
                        {
                            if (courseBuilderId != "0")
                            {
                                try
                                {
                                    _intCourseBuilderId = Convert.ToInt64(courseBuilderId);
                                }
                                catch 
                                {
                                    _intCourseBuilderId = 0;
                                }
                            }
                        }

                        bool _isEditMode = false;
                        GF_CourseBuilder _objCourseDetail;
                        // Edit mode holds only when the builder being checked is the course's
                        // active LoadOriginal builder built by a course admin; any other builder
                        // ID is still treated as new for the UpdateRecDates step below.
                        if (_intCourseBuilderId > 0)
                        {
                            _objCourseDetail = (from x in Db.GF_CourseBuilder
                                                where x.CoordinateType == CoordinateType.LoadOriginal &&
                                                x.CourseID == _courseID &&
                                                x.Status == StatusType.Active &&
                                                x.BuildBy == UserType.CourseAdmin
                                                select x).FirstOrDefault();
                            if (_objCourseDetail != null)
                            {
                                if (_objCourseDetail.ID == _intCourseBuilderId)
                                {
                                    _isEditMode = true;
                                }
                            }
                        }

                        // Dates arrive comma-separated with underscores instead of slashes and are
                        // parsed with Convert.ToDateTime in the server culture; an unparsable
                        // entry throws and its message is returned as the result.
                        List<string> _lstRecDates = RecurringDates.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (_lstRecDates.Count > 0)
                        {
                            List<DateTime?> _lstDates = new List<DateTime?>();
                            foreach (var s in _lstRecDates)
                            {
                                _lstDates.Add(Convert.ToDateTime(s.Replace("_", "/")));
                            }

                            List<GF_CourseBuilderRecDates> _lstClsRecDates = new List<GF_CourseBuilderRecDates>();
                            // A date clashes when another active builder of the same course
                            // already holds it; when a builder ID is known, that builder's own
                            // dates are excluded from the clash test.
                            if (_intCourseBuilderId > 0)
                            {
                                _lstClsRecDates = (from x in Db.GF_CourseBuilderRecDates
                                                   where _lstDates.Contains(x.RecDate)
                                                   && x.Status == StatusType.Active
                                                   && x.CourseId == _courseID
                                                   && x.CourseBuilderId != _intCourseBuilderId
                                                   select x).ToList();
                            }
                            else
                            {
                                _lstClsRecDates = (from x in Db.GF_CourseBuilderRecDates
                                                   where _lstDates.Contains(x.RecDate)
                                                   && x.Status == StatusType.Active
                                                   && x.CourseId == _courseID
                                                   select x).ToList();
                            }


                            // With no clash the dates are stored under both Session keys, and the
                            // description gets the same underscore-to-slash swap before it is
                            // stored.
                            if (_lstClsRecDates.Count <= 0)
                            {
                                Session["RecurringTempDates"] = _lstDates;
                                Session["RecurringTempDatesForSubmit"] = _lstDates;

                                RecDateDescription = RecDateDescription.Replace("_", "/");

                                Session["RecurringDescriptionForSubmit"] = RecDateDescription;

                                // Outside edit mode UpdateRecDates receives the title and may
                                // replace the builder ID by reference; whatever ID results is what
                                // ends up in Session below.
                                if (_isEditMode == false)
                                {
                                    GF_CourseBuilder _objCourseDetailNew = new GF_CourseBuilder();
                                    _objCourseDetailNew.UpdateRecDates(coursebuildertitle, ref _intCourseBuilderId);
                                } 
                            }
                            else
                            {
                                // On a clash nothing is stored and the message lists every
                                // occupied date as day/month/year, one per line.
                                _Message = "You can not proceed because following dates are already occupied:\n";
                                foreach (var _objRecDates in _lstClsRecDates)
                                {
                                    _Message = _Message + "\n" + _objRecDates.RecDate.Value.Day + "/" + _objRecDates.RecDate.Value.Month + "/" + _objRecDates.RecDate.Value.Year;
                                }
                            }

                        }
                        else
                        {
                            _Message = "Please select dates.";
                        }
                    }
                }
                else
                {
                    _Message = "";
                }
            }
            catch (Exception ex)
            {
                _Message = ex.Message;
            }

            // These keys are written on every path, including Close and caught errors, and the
            // CourseBuilder action receives the outcome only through Session after the redirect.
            Session["coursebuildertitle"] = coursebuildertitle;
            Session["RecurringCourseBuilderId"] = _intCourseBuilderId;
            Session["RecurringTempMsg"] = _Message;
            return RedirectToAction("CourseBuilder");
            
        }



        #endregion 
        #region Courses-New Course
        #endregion
    }
}
