using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Fenvoria.Models
{
    public static partial class CommonFunctions
    {
        /// <summary>
        /// The UTC date in the zone of the given id (the TimeZone setting); unchanged when the id is unknown.
        /// </summary>
        public static DateTime DateByTimeZone(string timeZone, DateTime date)
        {
            try
            {
                return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(date, DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById(timeZone));
            }
            catch (Exception)
            {
                return date;
            }
        }

        /// <summary>
        /// The date plus an offset in minutes (the _tz cookie); unchanged when the offset is empty or bad.
        /// </summary>
        public static DateTime? DateByTimeZone(string offsetMinutes, DateTime? date)
        {
            double minutes;
            if (date == null || !double.TryParse(offsetMinutes, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out minutes))
                return date;
            return date.Value.AddMinutes(minutes);
        }

        /// <summary>
        /// True on a demo site (appSetting IsDemoSite "true"), where nothing is saved.
        /// </summary>
        public static bool IsDemoSite()
        {
            return string.Equals(ConfigurationManager.AppSettings["IsDemoSite"], "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes a history row of what the user did to the referenced record, through the given context.
        /// </summary>
        public static void ClassHistory(FenvoriaEntities db, ClassHistory.HistoryType type, string description, string action, long userId, long referenceId)
        {
            db.ClassHistory.Add(new ClassHistory { Type = type.ToString(), Description = description, Action = action, UserID = userId, ReferenceID = referenceId, CreatedDate = DateTime.UtcNow });
            db.SaveChanges();
        }
    }
}
