using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class Course
    {
        public bool updateCourseInfoByCourseAdmin(GF_CourseInfo obj) { throw new NotImplementedException(); }
        public bool updateCourseSettingsbyCourseAdmin(GF_CourseInfo obj) { throw new NotImplementedException(); }
        public IEnumerable<object> GetCourseUser() { throw new NotImplementedException(); }
        public IEnumerable<object> GetAllActiveCounties() { throw new NotImplementedException(); }
        public IEnumerable<object> GetAllActiveCountiesCourse() { throw new NotImplementedException(); }
        public IEnumerable<object> GetState() { throw new NotImplementedException(); }
    }
}
