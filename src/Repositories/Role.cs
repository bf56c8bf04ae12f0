using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public class Role
    {
        private readonly GF_Roles RoleObj;

        public Role() { }

        /// <summary>
        /// Loads the logged-in course's role of that id (none for a new one).
        /// </summary>
        public Role(long? id)
        {
            if ((id ?? 0) != 0)
                RoleObj = GetRole(id.Value, false);
        }

        public string Message { get; private set; }

        #region List
        /// <summary>
        /// The logged-in course's roles (not deleted) whose name contains the search text, sorted and paged.
        /// </summary>
        public IEnumerable<GF_Roles> GetRoles(string searchText, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var query = db.GF_Roles.Where(x => x.CourseID == courseId && x.Status != StatusType.Delete);
                if (!string.IsNullOrWhiteSpace(searchText))
                    query = query.Where(x => x.Name.Contains(searchText.Trim()));
                return Page(query, sidx, sord, page, rows, out totalRecords).ToList();
            }
        }

        /// <summary>
        /// Counts the query, sorts it by the named mapped column (else ID) and answers the page.
        /// </summary>
        internal static IQueryable<T> Page<T>(IQueryable<T> query, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            totalRecords = query.Count();
            var prop = typeof(T).GetProperty(sidx ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (prop == null || prop.GetCustomAttribute<NotMappedAttribute>() != null)
                prop = typeof(T).GetProperty("ID");
            var x = Expression.Parameter(typeof(T), "x");
            var call = Expression.Call(typeof(Queryable), sord == "desc" ? "OrderByDescending" : "OrderBy", new[] { typeof(T), prop.PropertyType },
                query.Expression, Expression.Quote(Expression.Lambda(Expression.Property(x, prop), x)));
            rows = rows < 1 ? 10 : rows;
            return query.Provider.CreateQuery<T>(call).Skip((Math.Max(page, 1) - 1) * rows).Take(rows);
        }
        #endregion

        #region Get / Save
        /// <summary>
        /// The logged-in course's role (not deleted), or a new one, with its rights on every module (none where it has no row).
        /// </summary>
        public GF_Roles GetRole(long id, bool a)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                db.Configuration.ProxyCreationEnabled = false; // the form reads GF_Modules after the context is gone
                var role = db.GF_Roles.FirstOrDefault(x => x.ID == id && x.CourseID == courseId && x.Status != StatusType.Delete) ?? new GF_Roles();
                var rights = db.GF_RoleModules.Where(x => x.RoleId == role.ID).ToList();
                role.Modules = db.GF_Modules.OrderBy(x => x.ID).ToList()
                    .Select(m => rights.FirstOrDefault(x => x.ModuleId == m.ID) ?? new GF_RoleModules { ModuleId = m.ID, GF_Modules = m }).ToList();
                return role;
            }
        }

        /// <summary>
        /// Adds the role (to the logged-in course) or updates the loaded one, and replaces its rights with the posted ones;
        /// the name must be unique in the course.
        /// </summary>
        public bool Save(GF_Roles obj)
        {
            string name = (obj.Name ?? "").Trim();
            if (name == "")
            {
                Message = "Role name is required.";
                return false;
            }
            long courseId = LoginInfo.CourseId;
            long id = RoleObj == null ? 0 : RoleObj.ID;
            using (var db = new FenvoriaEntities())
            {
                if (db.GF_Roles.Any(x => x.CourseID == courseId && x.Status != StatusType.Delete && x.Name == name && x.ID != id))
                {
                    Message = "Role name already exists.";
                    return false;
                }
                var role = db.GF_Roles.FirstOrDefault(x => x.ID == id);
                if (role == null)
                {
                    role = db.GF_Roles.Add(new GF_Roles { CourseID = courseId, CreatedOn = DateTime.Now });
                    Message = "add";
                }
                else
                    Message = "update";
                role.Name = name;
                role.Status = obj.Status ?? StatusType.Active;
                db.SaveChanges();
                db.GF_RoleModules.RemoveRange(db.GF_RoleModules.Where(x => x.RoleId == role.ID));
                foreach (var right in obj.Modules ?? new List<GF_RoleModules>())
                {
                    right.RoleId = role.ID;
                    right.GF_Modules = null; // only its name is posted, for the form
                    db.GF_RoleModules.Add(right);
                }
                db.SaveChanges();
                return true;
            }
        }
        #endregion

        #region Status / Delete
        /// <summary>
        /// Switches the loaded role on or off.
        /// </summary>
        public bool ChangeStatus(bool status)
        {
            if (RoleObj == null || RoleObj.ID == 0)
            {
                Message = "Role not found.";
                return false;
            }
            using (var db = new FenvoriaEntities())
            {
                db.GF_Roles.Find(RoleObj.ID).Status = status ? StatusType.Active : StatusType.InActive;
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Marks the logged-in course's roles of those ids deleted.
        /// </summary>
        public bool DeleteRoles(long[] ids)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var roles = db.GF_Roles.Where(x => ids.Contains(x.ID) && x.CourseID == courseId && x.Status != StatusType.Delete).ToList();
                if (roles.Count == 0)
                {
                    Message = "Role not found.";
                    return false;
                }
                roles.ForEach(x => x.Status = StatusType.Delete);
                db.SaveChanges();
                return true;
            }
        }
        #endregion

        #region Rights
        /// <summary>
        /// The modules (with GF_Modules) of the user's active role, only those it may read when readOnly;
        /// a course admin gets every module with all rights.
        /// </summary>
        public List<GF_RoleModules> GetRoleByUserId(long userId, bool readOnly)
        {
            using (var db = new FenvoriaEntities())
            {
                var user = db.GF_AdminUsers.FirstOrDefault(x => x.ID == userId);
                if (user == null)
                    return new List<GF_RoleModules>();
                if (user.Type == UserType.CourseAdmin)
                    return db.GF_Modules.OrderBy(x => x.ID).ToList().Select(x => new GF_RoleModules
                    {
                        ModuleId = x.ID, GF_Modules = x, ReadFlag = true, AddFlag = true, UpdateFlag = true, DeleteFlag = true
                    }).ToList();
                return db.GF_RoleModules.Include(x => x.GF_Modules)
                    .Where(x => x.RoleId == user.RoleId && (!readOnly || x.ReadFlag)
                        && db.GF_Roles.Any(r => r.ID == x.RoleId && r.Status == StatusType.Active))
                    .OrderBy(x => x.ModuleId).ToList();
            }
        }
        #endregion
    }
}
