using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class GF_CourseBuilder
    {
        public bool SaveCourseBuilder(string buildBy, long courseId, string golferComments, string title, string coordinateType, string dateFrom, string dateTo, string courseBuilderId, string status, List<courseHoleDetail> holes, string callFrom, out string message, out long id) { throw new NotImplementedException(); }
        public bool UpdateRecDates(string title, ref long courseBuilderId) { throw new NotImplementedException(); }
    }
}
