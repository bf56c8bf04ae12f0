using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        /// <summary>
        /// URL-safe form of an id (base64 without padding, '-' and '_' for '+' and '/').
        /// </summary>
        public static string EncryptUrlParam(long id)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(id.ToString())).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The id of an <see cref="EncryptUrlParam"/> value; 0 for an empty or bad value.
        /// </summary>
        public static long DecryptUrlParam(string eid)
        {
            if (string.IsNullOrWhiteSpace(eid))
                return 0;
            try
            {
                string text = eid.Trim().Replace('-', '+').Replace('_', '/');
                text = text.PadRight(text.Length + (4 - text.Length % 4) % 4, '=');
                long id;
                return long.TryParse(Encoding.UTF8.GetString(Convert.FromBase64String(text)), out id) && id > 0 ? id : 0;
            }
            catch (FormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// The text shown after a save: msg "add" or "update" from the repository, else msg itself.
        /// </summary>
        public static string Message(string msg, string page)
        {
            switch ((msg ?? "").ToLower())
            {
                case "add": return page + " added successfully.";
                case "update": return page + " updated successfully.";
                case "": return page + " saved successfully.";
                default: return msg;
            }
        }

        /// <summary>
        /// The logged-in user's rights on the module (by its name) from the user's active role, or null.
        /// </summary>
        public static GF_RoleModules GetAccessModule(string module)
        {
            long userId = LoginInfo.UserId;
            using (var db = new FenvoriaEntities())
            {
                long? roleId = db.GF_AdminUsers.Where(x => x.ID == userId).Select(x => x.RoleId).FirstOrDefault();
                return db.GF_RoleModules.Include(x => x.GF_Modules).FirstOrDefault(x => x.RoleId == roleId && x.GF_Modules.Name == module
                    && db.GF_Roles.Any(r => r.ID == x.RoleId && r.Status == StatusType.Active));
            }
        }

        /// <summary>
        /// Marks the logged-in user offline.
        /// </summary>
        public static void LogoutAdminUsers()
        {
            long userId = LoginInfo.UserId;
            using (var db = new FenvoriaEntities())
            {
                var user = db.GF_AdminUsers.FirstOrDefault(x => x.ID == userId);
                if (user != null)
                {
                    user.IsOnline = false;
                    db.Configuration.ValidateOnSaveEnabled = false; // only these columns change
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The logged-in user's row.
        /// </summary>
        public static GF_AdminUsers GetCourseAdmin()
        {
            long userId = LoginInfo.UserId;
            using (var db = new FenvoriaEntities())
                return db.GF_AdminUsers.FirstOrDefault(x => x.ID == userId);
        }
    }
}
