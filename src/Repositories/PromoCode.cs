using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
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
}
