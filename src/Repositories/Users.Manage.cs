using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public partial class Users
    {
        public GF_AdminUsers GetUser(long id) { throw new NotImplementedException(); }
        public IEnumerable<GF_Roles> GetUserRoles(string status, long userId) { throw new NotImplementedException(); }
        public bool Save(GF_AdminUsers obj) { throw new NotImplementedException(); }
        public IEnumerable<GF_AdminUsers> GetCourseUsers(string searchText, string sidx, string sord, int page, int rows, out int totalRecords) { throw new NotImplementedException(); }
        public bool ChangeStatus(bool status) { throw new NotImplementedException(); }
        public bool DeleteAdminUsers(List<long> ids) { throw new NotImplementedException(); }
    }
}
