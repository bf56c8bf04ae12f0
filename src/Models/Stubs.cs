// TEMPORARY: signatures only, filled by each area's work; this file must be gone before a commit.
using System;
using System.Collections.Generic;
using Fenvoria.Models;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        public static string EncryptUrlParam(long id) { throw new NotImplementedException(); }
        public static long DecryptUrlParam(string eid) { throw new NotImplementedException(); }
        public static string Message(string msg, string page) { throw new NotImplementedException(); }
        public static GF_RoleModules GetAccessModule(string module) { throw new NotImplementedException(); }
        public static void LogoutAdminUsers() { throw new NotImplementedException(); }
        public static GF_AdminUsers GetCourseAdmin() { throw new NotImplementedException(); }
        public static void GolferAutoLogout(long courseId) { throw new NotImplementedException(); }
        public static void CourseUserAutoLogout(long courseId) { throw new NotImplementedException(); }
        public static void GetGolferHoleInformation(long courseId, long golferId, out string currentHole, out string currentHoleTime, out long lastIdleTime, out string totalTime, out Dictionary<string, string> holeTimes, out string roundStatus, out string tee) { throw new NotImplementedException(); }
        public static DateTime DateByTimeZone(string timeZone, DateTime date) { throw new NotImplementedException(); }
        public static DateTime? DateByTimeZone(string offsetMinutes, DateTime? date) { throw new NotImplementedException(); }
        public static bool IsDemoSite() { throw new NotImplementedException(); }
        public static void ClassHistory(FenvoriaEntities db, ClassHistory.HistoryType type, string description, string action, long userId, long referenceId) { throw new NotImplementedException(); }
    }

    public class Course
    {
        public bool updateCourseInfoByCourseAdmin(GF_CourseInfo obj) { throw new NotImplementedException(); }
        public bool updateCourseSettingsbyCourseAdmin(GF_CourseInfo obj) { throw new NotImplementedException(); }
        public IEnumerable<object> GetCourseUser() { throw new NotImplementedException(); }
        public IEnumerable<object> GetAllActiveCounties() { throw new NotImplementedException(); }
        public IEnumerable<object> GetAllActiveCountiesCourse() { throw new NotImplementedException(); }
        public IEnumerable<object> GetState() { throw new NotImplementedException(); }
        public List<object> GetMsgsfromGolfer(long golferId, long userId, int pageNo, int pageSize, out int totalRecords, string msgTo, bool a, string b, bool c) { throw new NotImplementedException(); }
    }

    public class Order
    {
        public IEnumerable<OrderData> viewOrders(string searchText, string orderType, string orderInclude, string sidx, string sord, int page, int rows, ref int totalRecords) { throw new NotImplementedException(); }
        public IEnumerable<OrderData> viewIncommingOrders(string searchText, string sidx, string sord, int page, int rows, ref int totalRecords) { throw new NotImplementedException(); }
        public List<OrderData> getOrderByID(long orderID) { throw new NotImplementedException(); }
        public List<ActiveCourseUser> getActiveCourseUser() { throw new NotImplementedException(); }
        public resultSet changeOrderStatus(long orderID) { throw new NotImplementedException(); }
        public resultSet AcceptRejectOrdersStatus(long orderID, string status) { throw new NotImplementedException(); }
        public resultSet PickupOrdersStatus(long orderID) { throw new NotImplementedException(); }
        public resultSet DeliveryOrdersStatus(long orderID) { throw new NotImplementedException(); }
        public long getCurrentDayMissedOrder() { throw new NotImplementedException(); }
    }

    public partial class GF_Golfer
    {
        public static void GetCourseAdminDashBoardInfo(long userId, out int totalGolfer, out int totalFood, out int totalCourse, out int totalOrder) { throw new NotImplementedException(); }
        public List<GolfersWithOrders> GetGolferByCourseIdList(string courseId, string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public List<OnLineUsers> GetOnlineGolferListByCourseIdList(string courseId, long userId, string golferId, string type, string status, string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
    }

    public partial class GF_CourseBuilder
    {
        public bool SaveCourseBuilder(string buildBy, long courseId, string golferComments, string title, string coordinateType, string dateFrom, string dateTo, string courseBuilderId, string status, List<courseHoleDetail> holes, string callFrom, out string message, out long id) { throw new NotImplementedException(); }
        public bool UpdateRecDates(string title, ref long courseBuilderId) { throw new NotImplementedException(); }
    }

    public partial class GF_SubCategory
    {
        public string Message { get; set; }
        public IEnumerable<GF_MenuItems> GetSubCategory(string searchText, long category, long subCategory, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public bool ChangeFoodItemStatus(long id, string status) { throw new NotImplementedException(); }
    }

    public partial class GF_MenuItems
    {
        public bool IsActive { get { return Status == StatusType.Active; } }
        public string Category { get { return GF_SubCategory == null || GF_SubCategory.GF_Category == null ? "" : GF_SubCategory.GF_Category.Name; } }
    }
}

namespace Fenvoria.Repositories
{
    public interface IUsers
    {
        GF_AdminUsers UserObj { get; }
        bool CourseLogin(LogInModel obj);
        bool loginLock(LogInModel obj);
        void loginLock(LogInModel obj, int attempt);
    }

    public class Users : IUsers
    {
        public Users() { }
        public Users(long id) { throw new NotImplementedException(); }
        public GF_AdminUsers UserObj { get; private set; }
        public string Message { get; private set; }
        public bool CourseLogin(LogInModel obj) { throw new NotImplementedException(); }
        public bool loginLock(LogInModel obj) { throw new NotImplementedException(); }
        public void loginLock(LogInModel obj, int attempt) { throw new NotImplementedException(); }
        public GF_AdminUsers GetUser(long id) { throw new NotImplementedException(); }
        public IEnumerable<GF_Roles> GetUserRoles(string status, long userId) { throw new NotImplementedException(); }
        public bool Save(GF_AdminUsers obj) { throw new NotImplementedException(); }
        public IEnumerable<GF_AdminUsers> GetCourseUsers(string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public bool ChangeStatus(bool status) { throw new NotImplementedException(); }
        public bool DeleteAdminUsers(List<long> ids) { throw new NotImplementedException(); }
    }

    public class Role
    {
        public Role() { }
        public Role(long? id) { throw new NotImplementedException(); }
        public string Message { get; private set; }
        public IEnumerable<GF_Roles> GetRoles(string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public GF_Roles GetRole(long id, bool a) { throw new NotImplementedException(); }
        public bool Save(GF_Roles obj) { throw new NotImplementedException(); }
        public bool ChangeStatus(bool status) { throw new NotImplementedException(); }
        public bool DeleteRoles(long[] ids) { throw new NotImplementedException(); }
        public List<GF_RoleModules> GetRoleByUserId(long userId, bool a) { throw new NotImplementedException(); }
    }

    public class PromoCode
    {
        public PromoCode() { }
        public PromoCode(long id) { throw new NotImplementedException(); }
        public string Message { get; private set; }
        public IEnumerable<GF_PromoCode> GetPromoCode(string searchText, string sidx, string sord, int page, int rows, ref int totalRecords) { throw new NotImplementedException(); }
        public GF_PromoCode GetPromoCodeByID(long id) { throw new NotImplementedException(); }
        public IEnumerable<GF_MenuItems> GetMenuItemList() { throw new NotImplementedException(); }
        public IEnumerable<GF_Category> GetCategoryList() { throw new NotImplementedException(); }
        public bool Save(GF_PromoCode obj) { throw new NotImplementedException(); }
        public bool ChangeStatus(bool status) { throw new NotImplementedException(); }
        public bool DeletePromoCodes(List<long> ids) { throw new NotImplementedException(); }
        public bool IssuePromoCode(GF_PromoCode obj) { throw new NotImplementedException(); }
    }

    public class Templates
    {
        public List<GF_SMTPSettings> GetSMTPSettings(long courseId) { throw new NotImplementedException(); }
        public bool SaveSMTP(GF_SMTPSettings obj) { throw new NotImplementedException(); }
    }
}
