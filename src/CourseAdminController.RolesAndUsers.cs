/*
 * Serves the course admin dashboard and the role and admin-user screens. Most actions first check
 * module rights through AccessModule, then hand the work to the Role or Users model and read its
 * Message for feedback. RoleList renders only the page; GetRoleList supplies the rows in the JSON
 * shape jqGrid reads. Each add/edit pair shows a form on GET. On POST it saves and redirects to
 * the list with a TempData message, or shows the form again with the error. Uploaded profile
 * images are filtered by extension and stored under names built from cleaned parts. Exceptions are
 * logged, and the action then returns null.
 */
#region Include Reference.
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Fenvoria.Repositories;
using Fenvoria.Models;
using System.Linq;


using System.Web;
using System.IO;

using ErrorLibrary;
#endregion Include Reference

namespace Fenvoria.Controllers
{
    #region CourseAdminController Class
    public partial class CourseAdminController : Controller
    {

        #region Course Admin DashBoard
        [SessionExpireFilter]
        public ActionResult Dashboard()
        {
            // AccessModule runs before the try block, so anything it throws is not handled by the
            // logging below.
            AccessModule(ModuleValues.AllRights);
            try
            {
                Role _objRole = new Role();

                int total_Golfer = 0;
                int total_Food = 0;
                int total_Course = 0;
                int total_Order = 0;
                // The four counts for the logged-in user come back through out parameters, and the
                // view's model is that user's role from GetRoleByUserId.
                Models.GF_Golfer.GetCourseAdminDashBoardInfo(LoginInfo.UserId, out total_Golfer, out total_Food, out total_Course, out total_Order);
                ViewBag.UserCount = total_Golfer;
                ViewBag.FoodCount = total_Food;
                ViewBag.CourseCount = total_Course;
                ViewBag.OrderCount = total_Order;
                return View(_objRole.GetRoleByUserId(LoginInfo.UserId, true));
            }
            catch (Exception ex)
            {
                // On any error the exception is logged with the request and null is returned
                // instead of a view, a pattern the other role actions follow as well.
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        #endregion Course Admin DashBoard

        #region Role list

        [SessionExpireFilter]
        public ActionResult RoleList()
        {
            try
            {
                AccessModule(ModuleValues.Role);
                // The message a save left in TempData before redirecting here is shown once on the
                // list page.
                ViewBag.Message = TempData["Message"];

                return View();
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        #endregion

        #region Get Role List
        /// <summary>
        /// Get Role List
        /// </summary>
        /// <param name="searchText">search text</param>
        /// <param name="sidx">
        /// Index by
        /// </param>
        /// <param name="sord">
        /// Order return
        /// </param>
        /// <param name="page">
        /// Page number
        /// </param>
        /// <param name="rows">
        /// Row per page
        /// </param>
        /// <returns>
        /// Return JesonResult include total page number,page number, number of row, List and select criteria 
        /// </returns>
        /// <remarks>Remark <paramref name="sidx"/> , <paramref name="sord"/> , <paramref name="page"/> , <paramref name="rows"/> used for jqGrid</remarks>
        [SessionExpireFilter]
        public ActionResult GetRoleList(string searchText, string sidx, string sord, int? page, int? rows)
        {
            try
            {
                Role _objRole = new Role();
                int totalRecords = 0;

                // page and rows default to 1 and 10. Each role becomes a jqGrid cell array: ID,
                // name, an active flag, two fixed true values and the encrypted ID used for links.
                var data = (from x in _objRole.GetRoles(searchText, sidx, sord, page ?? 1, rows ?? 10, out totalRecords).AsEnumerable()
                            select new
                            {
                                cell = new object[]
                    {
                        x.ID,
                        x.Name,
                        x.Status == Models.StatusType.Active ? true : false,
                        true,
                        true,
                        CommonFunctions.EncryptUrlParam(x.ID)
                    }
                            }).ToList();
                // total is a ceiling division. For example, 25 records at 10 rows give (25 + 10 -
                // 1) / 10 = 3 pages, and 0 records give 0. page echoes the raw argument, so a
                // missing page stays null.
                var gridObj = new
                {
                    total = ((totalRecords + (rows ?? 10)) - 1) / (rows ?? 10),
                    page = page,
                    records = totalRecords,
                    rows = data,
                    userData = "ID"
                };

                return Json(gridObj, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        #endregion

        #region Update Role Status
        /// <summary>
        /// Update Role Activity 
        /// </summary>
        /// <param name="id">Row id</param>
        /// <param name="status">Update status</param>
        /// <returns>Return JsonResult . JesonResult include result and message</returns>
        [SessionExpireFilter]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult UpdateRoleStatus(long id, bool status)
        {
            try
            {

                // The Role loaded by id changes its own status. These role answers use
                // result/name/id keys, not the Status/Text/Action keys of the promo code actions.
                Role _objRole = new Role(id);
                if (_objRole.ChangeStatus(status))
                    return Json(new { result = "success", name = "Role", id = "update" });
                else
                    return Json(new { result = "error", name = "Role", id = "update", message = _objRole.Message });
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }
        #endregion

        #region Delete Role
        /// <summary>
        /// Delete roles
        /// </summary>
        /// <param name="ids">IDs of rols which are want to delete </param>
        /// <returns>Return JsonResult . JesonResult include result and message</returns>
        [SessionExpireFilter]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DeleteRoles(long[] ids)
        {
            try
            {
                AccessModule(ModuleValues.Role);
                // Delete rights are checked on the ViewBag value set during the access check,
                // before any id is used.
                if (ViewBag.DeleteFlag != "True")
                    return Json(new { result = "error", name = "Roles", id = "delete", message = NoRightMessage });
                // A null array answers with id "select", meaning nothing was chosen.
                if (ids != null)
                {
                    Role _objRoles = new Role();

                    if (_objRoles.DeleteRoles(ids))
                        return Json(new { result = "success", name = "Roles", id = "delete" });
                    else
                        return Json(new { result = "error", name = "Roles", id = "delete", message = _objRoles.Message });
                }
                else
                    return Json(new { result = "error", name = "Roles", id = "select" });
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        #endregion

        #region Role Add Edit

        /// <summary>
        /// Function use to show View from add or edit 
        /// </summary>
        /// <param name="eid">Encrypted id</param>
        /// <returns>JsonResult</returns>
        [SessionExpireFilter]
        [HttpGet]
        public ActionResult RoleAddEdit(string eid)
        {


            AccessModule(ModuleValues.Role);
            try
            {
                {
                    // An eid that decrypts to 0 means a new role, and its record from GetRole is
                    // marked Active so the form starts out active.
                    long id = CommonFunctions.DecryptUrlParam(eid);
                    Role _objRole = new Role(id);

                    GF_Roles _objRoleData = _objRole.GetRole(id, false);
                    if (id == 0)
                        _objRoleData.Active = true;

                    return View(_objRoleData);
                }
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }

        /// <summary>
        /// Function use to save or update record
        /// </summary>
        /// <param name="id">Nullable long id</param>
        /// <param name="obj">GF_Roles Object</param>
        /// <param name="pid">Page type id = pid</param>
        /// <returns></returns>
        [SessionExpireFilter]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult RoleAddEdit(long? id, GF_Roles obj, string pid)
        {

            try
            {
                AccessModule(ModuleValues.Role);
                {

                    Role _objRoles = new Role(id);
                    bool blnIsValid = false;
                    // Save is tried only when model binding validated the posted fields. Otherwise
                    // blnIsValid stays false and the form comes back with whatever Message the
                    // Role holds.
                    if (ModelState.IsValid)
                    {
                        blnIsValid = _objRoles.Save(obj);
                    }

                    if (blnIsValid)
                    {
                        string strPageType = "Role";
                        TempData["Message"] = CommonFunctions.Message(_objRoles.Message, strPageType);

                        // The redirect target is built from the page type, here "RoleList".
                        return RedirectToAction(strPageType + "List");
                    }
                    else
                    {
                        ViewBag.ErrorMessage = _objRoles.Message;
                        return View(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorClass.WriteLog(ex.GetBaseException(), System.Web.HttpContext.Current.Request);
                return null;
            }
        }
        #endregion Role Add Edit


        #region User Add Edit Page
        /// <summary>
        /// Add or edit user
        /// </summary>
        /// <returns>ActionResult</returns>
        [SessionExpireFilter]
        public ActionResult UserAddEdit(string eid)
        {
            long Id = CommonFunctions.DecryptUrlParam(eid);
            {
                AccessModule(ModuleValues.User);
                Users _objUsers = new Users(Id);
                GF_AdminUsers _objUserData = _objUsers.GetUser(Id);

                // A new user (ID 0) takes the logged-in user's type as the default. The role list
                // holds the active roles for this user id, and IsLoginUser is true only when
                // editing one's own record.
                if (_objUserData.ID == 0)
                    _objUserData.Type = LoginInfo.LoginUserType;
                ViewBag.RoleId = new SelectList(_objUsers.GetUserRoles(StatusType.Active, Id), "Id", "Name", _objUserData.RoleId);
                ViewBag.Type = new SelectList(UserType.GetSystemUsers(), "Tag", "Name", _objUserData.Type);
                ViewBag.IsLoginUser = Id != 0 && Id == LoginInfo.UserId;

                // Convert.ToString of a null CourseId gives an empty string, so a user without a
                // course is given the logged-in course.
                if (string.IsNullOrEmpty(Convert.ToString(_objUserData.CourseId)))
                {
                    _objUserData.CourseId = LoginInfo.CourseId;
                }


                return View(_objUserData);
            }
        }


        /// <summary>
        /// Save or updated User
        /// </summary>
        /// <param name="obj">GF_Users objects</param>
        /// <returns>ActionResult</returns>
        [SessionExpireFilter]
        [HttpPost]
        public ActionResult UserAddEdit(string eid, GF_AdminUsers obj)
        {
            long Id = CommonFunctions.DecryptUrlParam(eid);
            {
                AccessModule(ModuleValues.User);

                #region Check img uplaod

                // Only a non-empty file in the profileImage field with a listed extension is
                // stored; otherwise obj.Image keeps its posted value.
                if (Request.Files.Count > 0)
                {


                    DateTime dt = System.DateTime.Now;
                    // hh is the 12-hour hour, so 09:05:07 and 21:05:07 both give the time part
                    // 090507.
                    string fileTimeName = dt.ToString("yyyyMMdd_hhmmss");
                    HttpPostedFileBase file = Request.Files["profileImage"];
                    if (file != null)
                    {
                        if (file.ContentLength > 0 && ProfileImageExtensions.Contains(Path.GetExtension(file.FileName).ToLowerInvariant()))
                        {
                            string Extension = ToProfileImageNamePart(Path.GetExtension(file.FileName));
                            string strRelativeFilePath = "/Uploads/AdminProfileImage/";
                            string strBaseFolder = Server.MapPath(strRelativeFilePath);
                            if (!Directory.Exists(strBaseFolder))
                            {
                                Directory.CreateDirectory(strBaseFolder);
                            }

                            // The name joins the user name, the previous Image value and the time
                            // stamp with underscores, then adds the extension as uploaded. Invalid
                            // file-name characters in each part become '_'. For example, a posted
                            // Image of "/Uploads/AdminProfileImage/a.png" turns into
                            // "_Uploads_AdminProfileImage_a.png" inside the name.
                            string strFileName = ToProfileImageNamePart(obj.UserName) + "_" + ToProfileImageNamePart(obj.Image) + "_" + fileTimeName + Extension;
                            var path = Path.Combine(strBaseFolder, strFileName);
                            // obj.Image gets the web-relative path before the file is written, so
                            // the saved user stores that path and not the disk path.
                            obj.Image = strRelativeFilePath + strFileName;
                            file.SaveAs(path);
                        }
                    }


                }
                #endregion

                bool blnIsValid = false;
                Users _objUsers = new Users(Id);
                // When the stored user is a SuperAdmin, the posted type and active flag are
                // overwritten and any Type error is removed from ModelState. This way an edit
                // cannot demote or deactivate that account or fail on the Type field.
                if (_objUsers.UserObj != null && _objUsers.UserObj.Type == UserType.SuperAdmin)
                {
                    obj.Type = UserType.SuperAdmin;
                    obj.Active = true;
                    ModelState.Remove("Type");
                }
                if (ModelState.IsValid)
                {

                    blnIsValid = _objUsers.Save(obj);
                }

                if (blnIsValid)
                {
                    string strPageType = "User";
                    TempData["Message"] = CommonFunctions.Message(_objUsers.Message, strPageType);

                    return RedirectToAction("UserList");
                }
                else
                {
                    ViewBag.ErrorMessage = _objUsers.Message;
                    // On failure the drop-downs are rebuilt with the posted role and type
                    // selected, and IsLoginUser and the course default are applied again as on the
                    // GET form.
                    ViewBag.RoleId = new SelectList(_objUsers.GetUserRoles(StatusType.Active, Id), "Id", "Name", obj.RoleId.ToString());
                    ViewBag.Type = new SelectList(UserType.GetSystemUsers(), "Tag", "Name", obj.Type);
                    ViewBag.IsLoginUser = Id != 0 && Id == LoginInfo.UserId;

                    if (string.IsNullOrEmpty(Convert.ToString(obj.CourseId)))
                    {
                        obj.CourseId = LoginInfo.CourseId;
                    }


                    return View(obj);
                }
            }
        }
        #endregion User Add Edit Page

        /// <summary>
        /// The only file types kept as a profile image; any other upload is not saved.
        /// </summary>
        private static readonly string[] ProfileImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars lists with '_'. For example,
        /// "a/b" becomes "a_b". Null or empty input comes back unchanged, so a null part adds
        /// nothing to the joined file name.
        /// </summary>
        private static string ToProfileImageNamePart(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            foreach (char c in Path.GetInvalidFileNameChars())
                value = value.Replace(c, '_');
            return value;
        }


        #region for use user list
        /// <summary>
        /// For Get User List
        /// </summary>
        /// <returns>User List</returns>
        [SessionExpireFilter]
        public ActionResult UserList()
        {
            {
                AccessModule(ModuleValues.User);
                ViewBag.Message = TempData["Message"];
                // TypeFrom is set to "CourseAdmin" for the view, next to the message left by a
                // save.
                ViewBag.TypeFrom = "CourseAdmin";
                return View();

            }
        }

        #endregion
    }
    #endregion CourseAdminController Class

}
