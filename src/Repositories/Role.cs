using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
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
}
