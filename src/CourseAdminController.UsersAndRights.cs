/*
 * Lists, enables and deletes course users, and holds the per-module rights check used by every
 * action of CourseAdminController. AccessModule writes four ViewBag flags as the strings "True" or
 * "False". A course admin gets all "True"; any other user gets the module's rights entry, or all
 * "False" when there is none. Later steps read those strings: DeleteUsers checks DeleteFlag, and
 * the View override shows NoRight when ReadFlag is "False", so AccessModule must run before
 * either.
 */
using ErrorLibrary;
using Fenvoria.Models;
using Fenvoria.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Fenvoria.Controllers
{
    public partial class CourseAdminController :Controller
    {
        /// <summary>
        /// Returns one page of course users as JSON with per-row grid flags: Status is true only
        /// for code "A", CanDelete is false for super admins, CanEdit is false on the logged-in
        /// user's own row, and Url holds the encrypted ID.
        /// </summary>
        [SessionExpireFilterAttribute]
        public ActionResult GetUserList(string searchText, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                Users obj = new Users();
                int count = 0;
                var users = obj.GetCourseUsers(searchText, sidx, sord, page ?? 1, rows ?? 10, out count).AsEnumerable().Select(x => new
                {
                    ID = x.ID,
                    UserName = x.UserName,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    Email = x.Email,
                    UserType = x.UserType,
                    RoleType = x.Role,
                    Status = x.Status == StatusType.Active,
                    CanDelete = x.Type != UserType.SuperAdmin,
                    CanEdit = x.ID != LoginInfo.UserId,
                    Url = CommonFunctions.EncryptUrlParam(x.ID),
                    CourseName = x.CourseName,
                    Createdon = x.CreatedOn,
                    Lastlogin = x.LastLogin
                });

                // total rounds up: 21 users at 10 rows gives (21 + 10 - 1) / 10 = 3 pages. A rows
                // value of 0 would divide by zero and end in the catch.
                var jsonData = new
                {
                    total = ((count + (rows ?? 10)) - 1) / (rows ?? 10),
                    page = page,
                    records = count,
                    rows = users.ToList(),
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
        [SessionExpireFilterAttribute]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult UpdateUserStatus(long id, bool status)
        {
            AccessModule(ModuleValues.User);
            // Users(id) loads the user; ChangeStatus's bool picks the reply, and only the error
            // reply carries obj.Message.
            Users obj = new Users(id);
            if (obj.ChangeStatus(status))
            {
                return Json(new { type = "success", objectname = "Course User", action = "update" });
            }
            return Json(new { type = "error", objectname = "Course User", action = "update", message = obj.Message });
        }

        [SessionExpireFilterAttribute]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DeleteUsers(List<long> ids)
        {
            try
            {
                AccessModule(ModuleValues.User);
                // The rights check comes before the null check, so a user without delete rights
                // always gets NoRightMessage. ViewBag is dynamic, so this is a string comparison
                // with "True".
                if (ViewBag.DeleteFlag != "True")
                    return Json(new { type = "error", objectname = "Admin User", action = "delete", message = NoRightMessage });
                // A null ids list answers with action "select" and no message, without calling the
                // repository.
                if (ids != null)
                {
                    Users obj = new Users();
                    if (obj.DeleteAdminUsers(ids))
                    {
                        return Json(new { type = "success", objectname = "Admin User", action = "delete", message = obj.Message });
                    }
                    return Json(new { type = "error", objectname = "Admin User", action = "delete", message = obj.Message });                    
                }
                return Json(new { type = "error", objectname = "Admin User", action = "select" });
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }
        /// <summary>
        /// The answer of a change that the user's role has no right to make.
        /// </summary>
        private const string NoRightMessage = "You have no right to do this.";

        /// <summary>
        /// A page of a module that the user may not read shows the NoRight view in place of its content.
        /// </summary>
        protected override ViewResult View(string viewName, string masterName, object model)
        {
            // A ReadFlag that AccessModule never set is null, which is not "False", so such pages
            // render normally. The View overloads that take a view name or a model all reach this
            // one, so the check covers them.
            return ViewBag.ReadFlag == "False" ? base.View("NoRight", null, null) : base.View(viewName, masterName, model);
        }

        /// <summary>
        /// Takes a ModuleValues name; a course admin skips the lookup and gets every right.
        /// </summary>
        private void AccessModule(string module)
        {
            if (LoginInfo.LoginUserType == UserType.CourseAdmin)
            {
                ViewBag.AddFlag = "True";
                ViewBag.UpdateFlag = "True";
                ViewBag.DeleteFlag = "True";
                ViewBag.ReadFlag = "True";
            }
            else
            {
                // A null answer means the module has no rights entry for the user, and everything
                // is denied, reading included.
                var item = CommonFunctions.GetAccessModule(module);
                if (item == null)
                {
                    ViewBag.AddFlag = "False";
                    ViewBag.UpdateFlag = "False";
                    ViewBag.DeleteFlag = "False";
                    ViewBag.ReadFlag = "False";
                }
                else
                {
                    // Each bool becomes the string "True" or "False", because callers compare the
                    // ViewBag values as strings.
                    if (item.AddFlag)
                    {
                        ViewBag.AddFlag = "True";
                    }
                    else
                    {
                        ViewBag.AddFlag = "False";
                    }
                    if (item.UpdateFlag)
                    {
                        ViewBag.UpdateFlag = "True";
                    }
                    else
                    {
                        ViewBag.UpdateFlag = "False";
                    }
                    if (item.DeleteFlag)
                    {
                        ViewBag.DeleteFlag = "True";
                    }
                    else
                    {
                        ViewBag.DeleteFlag = "False";
                    }
                    if (item.ReadFlag)
                    {
                        ViewBag.ReadFlag = "True";
                    }
                    else
                    {
                        ViewBag.ReadFlag = "False";
                    }
                }
            }
        }
    }
}
