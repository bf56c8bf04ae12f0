using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class Course
    {
        public List<object> GetMsgsfromGolfer(long golferId, long userId, int pageNo, int pageSize, out int totalRecords, string msgTo, bool a, string b, bool c) { throw new NotImplementedException(); }
    }
}
