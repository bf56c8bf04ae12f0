using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        public static void GolferAutoLogout(long courseId) { throw new NotImplementedException(); }
        public static void CourseUserAutoLogout(long courseId) { throw new NotImplementedException(); }
        public static void GetGolferHoleInformation(long courseId, long golferId, out string currentHole, out string currentHoleTime, out long lastIdleTime, out string totalTime, out Dictionary<string, string> holeTimes, out string roundStatus, out string tee) { throw new NotImplementedException(); }
    }
}
