using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        public static DateTime DateByTimeZone(string timeZone, DateTime date) { throw new NotImplementedException(); }
        public static DateTime? DateByTimeZone(string offsetMinutes, DateTime? date) { throw new NotImplementedException(); }
        public static bool IsDemoSite() { throw new NotImplementedException(); }
        public static void ClassHistory(FenvoriaEntities db, ClassHistory.HistoryType type, string description, string action, long userId, long referenceId) { throw new NotImplementedException(); }
    }
}
