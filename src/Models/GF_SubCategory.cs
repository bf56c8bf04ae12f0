/*
 * Serves the food item grid and its status toggle, working on GF_MenuItems rows. GetSubCategory
 * stacks optional filters on a query, counts the matches, sorts and pages them, and materializes
 * the page before its context is disposed. ChangeFoodItemStatus reports its outcome through the
 * unmapped Message property. GF_MenuItems adds read-only properties used for display.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class GF_SubCategory
    {
        /// <summary>
        /// NotMapped keeps EF from expecting a Message column in the table.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string Message { get; set; }

        /// <summary>
        /// The food items (not deleted) with their subcategory and category, filtered by category and
        /// subcategory when non-zero and by the search text (item, subcategory or category name),
        /// sorted by sidx/sord and paged.
        /// </summary>
        public IEnumerable<GF_MenuItems> GetSubCategory(string searchText, long category, long subCategory, string sidx, string sord, int page, int rows, out int totalRecords)
        {
            using (var db = new FenvoriaEntities())
            {
                // Including the subcategory and its category lets the Category property work after
                // the context is disposed.
                var list = db.GF_MenuItems.Include("GF_SubCategory.GF_Category").Where(x => x.Status != StatusType.Delete);
                if (category != 0)
                    list = list.Where(x => x.GF_SubCategory.CategoryID == category);
                if (subCategory != 0)
                    list = list.Where(x => x.SubCategoryID == subCategory);
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    // Lowercasing both the text and the columns makes the match case-insensitive.
                    string text = searchText.Trim().ToLower();
                    list = list.Where(x => x.Name.ToLower().Contains(text) || x.GF_SubCategory.Name.ToLower().Contains(text) || x.GF_SubCategory.GF_Category.Name.ToLower().Contains(text));
                }
                // The count is taken before paging, so it gives the total matches for the pager.
                totalRecords = list.Count();
                bool desc = (sord ?? "").ToLower() == "desc";
                switch ((sidx ?? "").ToLower())
                {
                    case "name": list = desc ? list.OrderByDescending(x => x.Name) : list.OrderBy(x => x.Name); break;
                    case "category": list = desc ? list.OrderByDescending(x => x.GF_SubCategory.GF_Category.Name) : list.OrderBy(x => x.GF_SubCategory.GF_Category.Name); break;
                    case "status": list = desc ? list.OrderByDescending(x => x.Status) : list.OrderBy(x => x.Status); break;
                    // An empty or unknown sidx sorts by ID; paging with Skip in LINQ to Entities
                    // needs some ordering.
                    default: list = desc ? list.OrderByDescending(x => x.ID) : list.OrderBy(x => x.ID); break;
                }
                // A page of 0 or less is treated as 1. For example, page 3 with 10 rows skips 20
                // and takes 10.
                page = Math.Max(page, 1);
                // ToList runs the query inside the using block, because the context is gone once
                // it returns.
                return list.Skip((page - 1) * rows).Take(rows).ToList();
            }
        }

        /// <summary>
        /// Switches a food item on (status "A") or off (status "I").
        /// </summary>
        public bool ChangeFoodItemStatus(long id, string status)
        {
            using (var db = new FenvoriaEntities())
            {
                var item = db.GF_MenuItems.FirstOrDefault(x => x.ID == id && x.Status != StatusType.Delete);
                // Only the active and inactive statuses are accepted, and deleted items are never
                // found, so they cannot be revived here.
                if (item == null || (status != StatusType.Active && status != StatusType.InActive))
                {
                    Message = "Food item not found or status not valid.";
                    return false;
                }
                item.Status = status;
                db.SaveChanges();
                Message = status == StatusType.Active ? "Food item activated successfully." : "Food item deactivated successfully.";
                return true;
            }
        }
    }

    public partial class GF_MenuItems
    {
        public bool IsActive { get { return Status == StatusType.Active; } }
        /// <summary>
        /// Returns an empty string when the subcategory or category was not loaded or is missing.
        /// </summary>
        public string Category { get { return GF_SubCategory == null || GF_SubCategory.GF_Category == null ? "" : GF_SubCategory.GF_Category.Name; } }
    }
}
