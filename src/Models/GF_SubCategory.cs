using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class GF_SubCategory
    {
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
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
