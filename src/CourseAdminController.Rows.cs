/*
 * Builds flat display rows from Entity Framework entities for the course admin screens: promo
 * codes, hole map points, recent bookings, refunds, per-course menu items and role permissions.
 * Most methods return anonymous objects, and several look up related names through the shared Db
 * context, one query per row. The food item projection also reads LoginInfo.CourseId, so its
 * result depends on which course is logged in.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Fenvoria.Models;
using System.Data.Entity;
using System.Data;
using Newtonsoft.Json;
namespace Fenvoria.Controllers
{
    public partial class CourseAdminController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Being static, this value is shared by every controller instance and request in the
        /// process, not kept per user.
        /// </summary>
        private static long SelectedCourseID = 0;

        /// <summary>
        /// Context for the lookups in the row methods below; each controller instance creates its
        /// own.
        /// </summary>
        private FenvoriaEntities Db = new FenvoriaEntities();

        #region DashBoard
        private object ToPromoCodeRow(Models.GF_PromoCode x)
        {
            long id = x.ID;
            string promocode = x.PromoCode;
            // A null discount counts as 0, and Convert.ToInt32 rounds halves to even, so an Amount
            // discount of 12.5 shows as "$12" and a percentage of 13.5 shows as "14%".
            var discount = (x.DiscountType == DiscountType.Amount ? "$" + Convert.ToInt32(x.Discount ?? 0).ToString() : Convert.ToInt32(x.Discount ?? 0).ToString() + "%");
            var expirydate = x.ExpiryDate;
            // AmountWise shows "Amount", CategoryWise shows the category name, and every other
            // type is treated as a menu item shown as "SubCategory - Item", which queries the item
            // twice.
            var refName = (x.ReferenceType == PromoCodeType.AmountWise) ? "Amount" :
                            (x.ReferenceType == PromoCodeType.CategoryWise) ? Db.GF_Category.FirstOrDefault(y => y.ID == x.ReferenceID).Name : Db.GF_MenuItems.FirstOrDefault(y => y.ID == x.ReferenceID).GF_SubCategory.Name + " - " + Db.GF_MenuItems.FirstOrDefault(y => y.ID == x.ReferenceID).Name;
            var type = PromoCodeType.GetFullPromoType(x.ReferenceType);
            var createdDate = x.CreatedDate;
            var status = x.Status == StatusType.Active ? true : false;
            var isEditable = true;
            var encryptedId = CommonFunctions.EncryptUrlParam(x.ID);
            // ?? binds tighter than ?:, so a null flag reads as "No".
            var isOneTimeUse = x.IsOneTimeUse ?? false ? "Yes" : "No";
            var isUsed = x.IsUsed ?? false ? "Yes" : "No";

            return new
            {
                ID = id,
                PromoCode = promocode,
                Discount = discount,
                ExpiryDate = expirydate,
                ReferenceName = refName,
                Type = type,
                CreatedDate = createdDate,
                Status = status,
                IsEditable = isEditable,
                EID = encryptedId,
                IsOneTimeUse = isOneTimeUse,
                IsUsed = isUsed
            };
        }

        /// <summary>
        /// Static because it uses only the entity passed in, not Db.
        /// </summary>
        private static object ToHoleDetailRow(Models.GF_CourseBuilderHolesDetail x)
        {
            return new
            {
                Title = "Hole Number: " + Convert.ToString(x.HoleNumber),
                Latitude = x.Latitude,
                Longitude = x.Longitude,
                DragItemType = DragItemType.GetFullDragItemType(x.DragItemType),
                HoleNumber = Convert.ToString(x.HoleNumber)
            };
        }

        private object ToRecentBookingRow(Models.GF_Order x)
        {
            return new
            {
                ID = x.ID,
                CreatedDate = x.CreatedDate,
                GolferName = Db.GF_Golfer.FirstOrDefault(y => y.ID == x.GolferID).FirstName,
                EID = CommonFunctions.EncryptUrlParam(x.ID)
            };
        }

        private object ToRefundOrderRow(Models.GF_OrderRefund x)
        {
            return new
            {
                ID = x.ID,
                CreatedDate = x.CreatedDate,
                OrderId = x.OrderId,
                GolferName = Db.GF_Golfer.FirstOrDefault(y => y.ID == x.GF_Order.GolferID).FirstName,
                RefundType = x.RefundType,
                RefundAmount = x.RefundAmount,
                RefundedBy = Db.GF_AdminUsers.FirstOrDefault(y => y.ID == x.CreatedBy).FirstName,
                EID = CommonFunctions.EncryptUrlParam(x.ID)
            };
        }

        /// <summary>
        /// Lifted nullable arithmetic: 2.50 × 3 gives 7.50, but a null price or quantity gives null
        /// rather than zero.
        /// </summary>
        private static decimal? GetLineAmount(GF_OrderDetails y)
        {
            return y.UnitPrice * y.Quantity;
        }

        private static GF_CourseFoodItemDetail ToCourseFoodItemDetail(GF_MenuItems x)
        {
            // Picks this item's settings for the logged-in course; null means the course has not
            // configured the item yet.
            GF_CourseFoodItemDetail courseDetail = x.GF_CourseFoodItemDetail.FirstOrDefault(y => y.GF_CourseFoodItem.CourseID == LoginInfo.CourseId);

            // With no course settings the row gets ID 0, inactive, zero quantity and cost, and the
            // menu item's own Amount as its price.
            return new GF_CourseFoodItemDetail
            {
                ID = courseDetail == null ? 0 : courseDetail.ID,
                Active = courseDetail != null ? (courseDetail.IsActive ?? false) : false,
                MenuItemID = x.ID,
                ItemName = x.Name,
                Quantity = courseDetail != null ? (courseDetail.Quantity ?? 0) : 0,
                CostPrice = courseDetail != null ? (courseDetail.CostPrice ?? 0) : 0,
                Price = courseDetail == null ? x.Amount : courseDetail.Price,
                Itemoption = courseDetail == null
                    ? x.GF_MenuItemOption.Where(q => q.Status == StatusType.Active).ToList()
                    : courseDetail.GF_MenuItems.GF_MenuItemOption.Where(q => q.Status == StatusType.Active).Select(z => new GF_MenuItemOption
                    {
                        ID = z.ID,
                        MenuItemID = z.MenuItemID,
                        Name = z.Name,
                        Status = z.Status,
                        CourseID = z.CourseID,
                        IsSelected = z.GF_CourseFoodItemOption.FirstOrDefault(o => o.CourseID == LoginInfo.CourseId) != null
                            ? (z.GF_CourseFoodItemOption.FirstOrDefault(o => o.CourseID == LoginInfo.CourseId).IsActive ?? false)
                            : false
                    }).ToList()
            };
        }
        #endregion

        #region Course Admin Module

        /// <summary>
        /// One permission row per role module, with the group name looked up by the module's
        /// GroupId and the read and add flags shown as "Yes" or "No".
        /// </summary>
        private object ToRoleModuleRow(Models.GF_RoleModules x)
        {
            return new
            {
                GroupId = x.GF_Modules.GroupId,
                GroupName = Db.GF_Modules_Group.FirstOrDefault(y => y.MD_Id == x.GF_Modules.GroupId).GroupName,
                ModuleName = x.GF_Modules.Name,
                Read = x.ReadFlag ? "Yes" : "No",
                Add = x.AddFlag ? "Yes" : "No"
            };
        }
        #endregion
    }



}
