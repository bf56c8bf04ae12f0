using System;
using System.Collections.Generic;
using System.Linq;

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
    }
}
