/*
 * Manages the admin users of the logged-in course through the class's UserObj and Message. UserObj
 * holds the user being edited, and Message carries the outcome text after each call. Lookups and
 * lists are limited to LoginInfo.CourseId and skip deleted users. Save validates the input, checks
 * the user name against all users, adds or updates the user, and keeps the saved entity in
 * UserObj, which ChangeStatus then acts on. Deleting only sets the status to the delete value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public partial class Users
    {
        /// <summary>
        /// The logged-in course's user (not deleted), or a new one.
        /// </summary>
        public GF_AdminUsers GetUser(long id)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
                return db.GF_AdminUsers.FirstOrDefault(x => x.ID == id && x.CourseId == courseId && x.Status != StatusType.Delete) ?? new GF_AdminUsers();
        }

        /// <summary>
        /// The logged-in course's roles of that status, and the user's own role.
        /// </summary>
        public IEnumerable<GF_Roles> GetUserRoles(string status, long userId)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                // roleId is null when the user is missing, and then only roles of that status are
                // listed; the user's own role is listed even when its status differs.
                long? roleId = db.GF_AdminUsers.Where(x => x.ID == userId).Select(x => x.RoleId).FirstOrDefault();
                return db.GF_Roles.Where(x => x.CourseID == courseId && (x.Status == status || x.ID == roleId)).OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Adds the user (to the logged-in course) or updates the loaded one. The user name is unique;
        /// a new user needs a password; one's own type and status stay as they are.
        /// </summary>
        public bool Save(GF_AdminUsers obj)
        {
            string userName = (obj.UserName ?? "").Trim();
            if (userName == "" || string.IsNullOrWhiteSpace(obj.Email) || string.IsNullOrWhiteSpace(obj.FirstName) || string.IsNullOrWhiteSpace(obj.LastName))
            {
                Message = "User name, e-mail, first name and last name are required.";
                return false;
            }
            // A null UserObj means a new user with id 0; otherwise the loaded user is updated.
            long id = UserObj == null ? 0 : UserObj.ID;
            bool superAdmin = UserObj != null && UserObj.Type == UserType.SuperAdmin;
            // A super admin may only save super admins, and anyone else may only save the types in
            // CourseSideTypes.
            if (!(superAdmin ? obj.Type == UserType.SuperAdmin : CourseSideTypes.Contains(obj.Type)))
            {
                Message = "Select a user type.";
                return false;
            }
            using (var db = new FenvoriaEntities())
            {
                // The name check covers every course, not just the logged-in one, and it ignores
                // deleted users and the user itself.
                if (db.GF_AdminUsers.Any(x => x.UserName == userName && x.Status != StatusType.Delete && x.ID != id))
                {
                    Message = "User name already exists.";
                    return false;
                }
                // When id is 0 no row matches, so the add branch runs.
                var user = db.GF_AdminUsers.FirstOrDefault(x => x.ID == id);
                if (user == null)
                {
                    if (string.IsNullOrEmpty(obj.Password))
                    {
                        Message = "Password is required.";
                        return false;
                    }
                    // A new user gets the logged-in course, zero login attempts and the offline
                    // flag.
                    user = db.GF_AdminUsers.Add(new GF_AdminUsers { CourseId = LoginInfo.CourseId, CreatedOn = DateTime.Now, LoginAttempt = 0, IsOnline = false });
                    // On success Message holds "add" or "update" rather than an error text.
                    Message = "add";
                }
                else
                    Message = "update";
                user.UserName = userName;
                user.FirstName = obj.FirstName.Trim();
                user.LastName = obj.LastName.Trim();
                user.Email = obj.Email.Trim();
                user.RoleId = obj.RoleId;
                // An empty password or image keeps the stored value, so an edit may leave them
                // blank.
                if (!string.IsNullOrEmpty(obj.Password))
                    user.Password = obj.Password;
                if (!string.IsNullOrEmpty(obj.Image))
                    user.Image = obj.Image;
                // Users cannot change their own type or status; a new user still has ID 0 here, so
                // both are set, and a null status becomes Active.
                if (user.ID == 0 || user.ID != LoginInfo.UserId)
                {
                    user.Type = obj.Type;
                    user.Status = obj.Status ?? StatusType.Active;
                }
                db.SaveChanges();
                // UserObj now holds the saved entity with its new ID, so a later ChangeStatus acts
                // on it.
                UserObj = user;
                return true;
            }
        }

        /// <summary>
        /// The logged-in course's users (not deleted) matching the search text, sorted and paged, with
        /// their type name, role and course name.
        /// </summary>
        public IEnumerable<GF_AdminUsers> GetCourseUsers(string searchText, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var query = db.GF_AdminUsers.Where(x => x.CourseId == courseId && x.Status != StatusType.Delete);
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    string text = searchText.Trim();
                    query = query.Where(x => x.UserName.Contains(text) || x.FirstName.Contains(text) || x.LastName.Contains(text) || x.Email.Contains(text));
                }
                // The grid's UserType column sorts by the Type field; sorting and paging are done
                // by Role.Page.
                var list = Role.Page(query, sidx == "UserType" ? "Type" : sidx, sord, page, rows, out totalRecords).ToList();
                var roleIds = list.Select(x => x.RoleId).ToList();
                // Role names and the course name are loaded in two extra queries for this page
                // only.
                var roles = db.GF_Roles.Where(x => roleIds.Contains(x.ID)).ToDictionary(x => x.ID, x => x.Name);
                string courseName = db.GF_CourseInfo.Where(x => x.ID == courseId).Select(x => x.COURSE_NAME).FirstOrDefault();
                foreach (var x in list)
                {
                    x.UserType = UserType.GetFullUserType(x.Type);
                    // A user without a role, or whose role id is not found, gets an empty role
                    // name.
                    x.Role = x.RoleId != null && roles.ContainsKey(x.RoleId.Value) ? roles[x.RoleId.Value] : "";
                    x.CourseName = courseName;
                }
                return list;
            }
        }

        /// <summary>
        /// Switches the loaded user on or off; a super admin stays on.
        /// </summary>
        public bool ChangeStatus(bool status)
        {
            if (UserObj == null)
            {
                Message = "User not found.";
                return false;
            }
            // Switching on is always allowed; only switching a super admin off is refused.
            if (!status && UserObj.Type == UserType.SuperAdmin)
            {
                Message = "A super admin can not be switched off.";
                return false;
            }
            using (var db = new FenvoriaEntities())
            {
                db.GF_AdminUsers.Find(UserObj.ID).Status = status ? StatusType.Active : StatusType.InActive;
                db.Configuration.ValidateOnSaveEnabled = false; // only these columns change
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Marks the logged-in course's users of those ids deleted, never a super admin.
        /// </summary>
        public bool DeleteAdminUsers(List<long> ids)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                // Ids of other courses and users already deleted are ignored.
                var users = db.GF_AdminUsers.Where(x => ids.Contains(x.ID) && x.CourseId == courseId && x.Status != StatusType.Delete).ToList();
                bool superAdmin = users.Any(x => x.Type == UserType.SuperAdmin);
                users = users.Where(x => x.Type != UserType.SuperAdmin).ToList();
                users.ForEach(x => x.Status = StatusType.Delete);
                db.Configuration.ValidateOnSaveEnabled = false; // only these columns change
                db.SaveChanges();
                // A super admin in the list is reported even when other users were deleted; the
                // result is true when at least one user was deleted.
                Message = superAdmin ? "A super admin can not be deleted." : users.Count == 0 ? "User not found." : "Users deleted.";
                return users.Count > 0;
            }
        }
    }
}
