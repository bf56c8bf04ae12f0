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

        public List<GolfersWithOrders> GetGolferByCourseIdList(string courseId, string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public List<OnLineUsers> GetOnlineGolferListByCourseIdList(string courseId, long userId, string golferId, string type, string status, string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
    }
}
