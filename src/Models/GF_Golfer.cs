using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class GF_Golfer
    {
        /// <summary>
        /// The counts of the user's course: its golfers, food items, courses (itself and those of its
        /// clubhouse) and orders.
        /// </summary>
        public static void GetCourseAdminDashBoardInfo(long userId, out int totalGolfer, out int totalFood, out int totalCourse, out int totalOrder)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = db.GF_AdminUsers.Where(x => x.ID == userId).Select(x => x.CourseId).FirstOrDefault() ?? 0;
                totalGolfer = db.GF_Golfer.Count(x => x.CourseID == courseId);
                totalFood = db.GF_MenuItems.Count(x => x.GF_SubCategory.GF_Category.CourseID == courseId && x.Status != StatusType.Delete);
                totalCourse = db.GF_CourseInfo.Count(x => (x.ID == courseId || x.ClubHouseID == courseId) && x.Status != StatusType.Delete);
                totalOrder = db.GF_Order.Count(x => x.CourseID == courseId);
            }
        }

        /// <summary>
        /// The course's golfers that have a position (name, e-mail, position, number of orders): searched by name or
        /// e-mail, sorted by sidx (a column of the row, by name when none), page 0 or rows 0 = all; EID is the golfer's encrypted id.
        /// </summary>
        public List<GolfersWithOrders> GetGolferByCourseIdList(string courseId, string searchText, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            long course = Convert.ToInt64(courseId);
            using (var db = new FenvoriaEntities())
            {
                var list = db.GF_Golfer.Where(x => x.CourseID == course && x.Status != StatusType.Delete && x.Latitude != null && x.Latitude != "" && x.Longitude != null && x.Longitude != "")
                    .Select(x => new GolfersWithOrders { Id = x.ID, Admin_Name = (x.FirstName ?? "") + " " + (x.LastName ?? ""), Email = x.Email, Admin_Latitude = x.Latitude, Admin_Longitude = x.Longitude, OrderCount = db.GF_Order.Count(o => o.GolferID == x.ID) })
                    .ToList();
                list.ForEach(x => x.EID = CommonFunctions.EncryptUrlParam(x.Id));
                return Page(list.Where(x => Matches(searchText, x.Admin_Name, x.Email)), sidx, sord, page, rows, out totalRecords);
            }
        }

        /// <summary>
        /// The course's golfers (one when golferId is not "0") as the message center lists them: Type "Online" or
        /// "Offline" (type filter: none = online ones, "All" = all, else that type), Status the account status
        /// (status filter: its tag A or I).
        /// </summary>
        public List<OnLineUsers> GetOnlineGolferListByCourseIdList(string courseId, long userId, string golferId, string type, string status, string searchText, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            long course = Convert.ToInt64(courseId), golfer = Convert.ToInt64(string.IsNullOrEmpty(golferId) ? "0" : golferId);
            type = string.IsNullOrEmpty(type) ? "Online" : type;
            using (var db = new FenvoriaEntities())
            {
                var list = db.GF_Golfer.Where(x => x.CourseID == course && x.Status != StatusType.Delete && (golfer == 0 || x.ID == golfer)
                        && (string.IsNullOrEmpty(status) || x.Status == status)).ToList()
                    .Select(x => new OnLineUsers { Id = x.ID, Name = x.FirstName + " " + x.LastName, Email = x.Email, Type = x.IsOnline == true ? "Online" : "Offline", Status = x.Status == StatusType.Active ? "Active" : "Inactive" })
                    .Where(x => (type == "All" || x.Type == type) && Matches(searchText, x.Name, x.Email));
                return Page(list, sidx, sord, page, rows, out totalRecords);
            }
        }

        private static bool Matches(string searchText, params string[] values)
        {
            return string.IsNullOrEmpty(searchText) || values.Any(v => v != null && v.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The rows sorted by the property sidx (desc when sord is "desc") and paged; page 0 or rows 0 = all.</summary>
        private static List<T> Page<T>(IEnumerable<T> list, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            var property = typeof(T).GetProperty(sidx ?? "") ?? typeof(T).GetProperties()[1];
            var sorted = sord == "desc" ? list.OrderByDescending(x => property.GetValue(x)) : list.OrderBy(x => property.GetValue(x));
            var all = sorted.ToList();
            totalRecords = all.Count;
            return page <= 0 || rows <= 0 ? all : all.Skip((page - 1) * rows).Take(rows).ToList();
        }
    }
}
