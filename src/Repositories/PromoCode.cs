using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public class PromoCode
    {
        private readonly GF_PromoCode PromoCodeObj;

        public PromoCode() { }

        /// <summary>
        /// Loads the logged-in course's promo code of that id (none for a new one).
        /// </summary>
        public PromoCode(long id)
        {
            if (id != 0)
            {
                PromoCodeObj = GetPromoCodeByID(id);
                if (PromoCodeObj.ID == 0)
                    PromoCodeObj = null;
            }
        }

        public string Message { get; private set; }

        #region List
        /// <summary>
        /// The logged-in course's promo codes (not deleted) whose code, name or description contains the
        /// search text, sorted by the named column (else ID) and paged.
        /// </summary>
        public IEnumerable<GF_PromoCode> GetPromoCode(string searchText, string sidx, string sord, int page, int rows, ref int totalRecords)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var query = db.GF_PromoCode.Where(x => x.CourseID == courseId && x.Status != StatusType.Delete);
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    string text = searchText.Trim();
                    query = query.Where(x => x.PromoCode.Contains(text) || x.Name.Contains(text) || x.Description.Contains(text));
                }
                int total;
                var list = Role.Page(query, sidx, sord, page, rows, out total).ToList();
                totalRecords = total;
                return list;
            }
        }
        #endregion

        #region Get
        /// <summary>
        /// The logged-in course's promo code (not deleted), or a new one.
        /// </summary>
        public GF_PromoCode GetPromoCodeByID(long id)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
                return db.GF_PromoCode.FirstOrDefault(x => x.ID == id && x.CourseID == courseId && x.Status != StatusType.Delete)
                    ?? new GF_PromoCode { ReferenceType = PromoCodeType.AmountWise, DiscountType = DiscountType.Amount };
        }

        /// <summary>
        /// The logged-in course's menu items (not deleted): ID and Name.
        /// </summary>
        public IEnumerable<GF_MenuItems> GetMenuItemList()
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
                return db.GF_MenuItems.Where(x => x.GF_SubCategory.GF_Category.CourseID == courseId && x.Status != StatusType.Delete)
                    .OrderBy(x => x.Name).Select(x => new { x.ID, x.Name }).ToList()
                    .Select(x => new GF_MenuItems { ID = x.ID, Name = x.Name }).ToList();
        }

        /// <summary>
        /// The logged-in course's food categories (not deleted).
        /// </summary>
        public IEnumerable<GF_Category> GetCategoryList()
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
                return db.GF_Category.Where(x => x.CourseID == courseId && x.Status != StatusType.Delete).OrderBy(x => x.Name).ToList();
        }
        #endregion

        #region Save
        /// <summary>
        /// Adds the promo code (to the logged-in course) or updates the loaded one. The code is required and
        /// unique among the course's codes; the discount is above 0 (a percentage at most 100); the expiry
        /// date is given, not past and not before the start; a category or item code names one of the course's.
        /// </summary>
        public bool Save(GF_PromoCode obj)
        {
            string code = (obj.PromoCode ?? "").Trim();
            string type = string.IsNullOrEmpty(obj.ReferenceType) ? PromoCodeType.AmountWise : obj.ReferenceType;
            long courseId = LoginInfo.CourseId;
            long id = PromoCodeObj == null ? 0 : PromoCodeObj.ID;
            if (code == "")
                Message = "Promo code is required.";
            else if (obj.DiscountType != DiscountType.Amount && obj.DiscountType != DiscountType.Percentage)
                Message = "Select a discount type.";
            else if ((obj.Discount ?? 0) <= 0)
                Message = "Discount must be more than 0.";
            else if (obj.DiscountType == DiscountType.Percentage && obj.Discount > 100)
                Message = "Discount cannot be more than 100%.";
            else if (obj.ExpiryDate == null)
                Message = "Expiry date is required.";
            else if (obj.ExpiryDate.Value.Date < DateTime.Today)
                Message = "Expiry date cannot be in the past.";
            else if (obj.ValidFrom != null && obj.ValidFrom.Value.Date > obj.ExpiryDate.Value.Date)
                Message = "Expiry date cannot be before the valid from date.";
            else if (type != PromoCodeType.AmountWise && !(type == PromoCodeType.CategoryWise ? GetCategoryList().Any(x => x.ID == obj.ReferenceID)
                                                                 : type == PromoCodeType.ItemWise && GetMenuItemList().Any(x => x.ID == obj.ReferenceID)))
                Message = type == PromoCodeType.CategoryWise ? "Select a category." : "Select a menu item.";
            if (Message != null)
                return false;
            using (var db = new FenvoriaEntities())
            {
                if (db.GF_PromoCode.Any(x => x.CourseID == courseId && x.Status != StatusType.Delete && x.PromoCode == code && x.ID != id))
                {
                    Message = "Promo code already exists.";
                    return false;
                }
                var row = db.GF_PromoCode.FirstOrDefault(x => x.ID == id);
                if (row == null)
                {
                    row = db.GF_PromoCode.Add(new GF_PromoCode { CreatedDate = DateTime.Now, Status = StatusType.Active, IsDeleted = false });
                    Message = "add";
                }
                else
                    Message = "update";
                row.CourseID = courseId;
                row.PromoCode = code;
                row.Name = obj.Name;
                row.Description = obj.Description;
                row.Discount = obj.Discount;
                row.DiscountType = obj.DiscountType;
                row.ReferenceType = type;
                row.ReferenceID = type == PromoCodeType.AmountWise ? null : obj.ReferenceID;
                row.ValidFrom = obj.ValidFrom;
                row.ExpiryDate = obj.ExpiryDate;
                db.SaveChanges();
                return true;
            }
        }
        #endregion

        #region Status / Delete / Issue
        /// <summary>
        /// Switches the loaded promo code on or off.
        /// </summary>
        public bool ChangeStatus(bool status)
        {
            if (PromoCodeObj == null)
            {
                Message = "Promo code not found.";
                return false;
            }
            using (var db = new FenvoriaEntities())
            {
                db.GF_PromoCode.Find(PromoCodeObj.ID).Status = status ? StatusType.Active : StatusType.InActive;
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Marks the logged-in course's promo codes of those ids deleted (orders keep their code).
        /// </summary>
        public bool DeletePromoCodes(List<long> ids)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var codes = db.GF_PromoCode.Where(x => ids.Contains(x.ID) && x.CourseID == courseId && x.Status != StatusType.Delete).ToList();
                if (codes.Count == 0)
                {
                    Message = "Promo code not found.";
                    return false;
                }
                codes.ForEach(x => { x.Status = StatusType.Delete; x.IsDeleted = true; });
                db.SaveChanges();
                Message = codes.Count + " promo code(s) deleted.";
                return true;
            }
        }

        /// <summary>
        /// Ties the chosen promo code (obj.ID: the logged-in course's, active, not expired, not yet issued to
        /// another golfer) to the golfer of the course's order obj.OrderID.
        /// </summary>
        public bool IssuePromoCode(GF_PromoCode obj)
        {
            long courseId = LoginInfo.CourseId;
            using (var db = new FenvoriaEntities())
            {
                var order = db.GF_Order.FirstOrDefault(x => x.ID == obj.OrderID && x.CourseID == courseId && x.GolferID != null);
                var code = db.GF_PromoCode.FirstOrDefault(x => x.ID == obj.ID && x.CourseID == courseId && x.Status == StatusType.Active);
                if (order == null)
                    Message = "Order not found.";
                else if (code == null)
                    Message = "Select an active promo code.";
                else if (code.ExpiryDate != null && code.ExpiryDate.Value.Date < DateTime.Today)
                    Message = "Promo code has expired.";
                else if (code.GolferID != null && code.GolferID != order.GolferID)
                    Message = "Promo code is already issued to another golfer.";
                else
                {
                    code.GolferID = order.GolferID;
                    code.OrderID = order.ID;
                    db.SaveChanges();
                    Message = "Promo code has been issued.";
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
