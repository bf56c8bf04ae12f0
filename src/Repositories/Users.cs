using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    public interface IUsers
    {
        GF_AdminUsers UserObj { get; }
        bool CourseLogin(LogInModel obj);
        bool loginLock(LogInModel obj);
        void loginLock(LogInModel obj, int attempt);
    }

    public partial class Users : IUsers
    {
        public Users() { }
        public Users(long id) { throw new NotImplementedException(); }
        public GF_AdminUsers UserObj { get; private set; }
        public string Message { get; private set; }
        public bool CourseLogin(LogInModel obj) { throw new NotImplementedException(); }
        public bool loginLock(LogInModel obj) { throw new NotImplementedException(); }
        public void loginLock(LogInModel obj, int attempt) { throw new NotImplementedException(); }
    }
}
