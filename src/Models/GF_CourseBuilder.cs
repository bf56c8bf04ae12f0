/*
 * Saves course maps for a course: a builder row, its hole coordinates and its recurring dates.
 * SaveCourseBuilder updates or inserts the builder, saves once so that a new row has its ID, then
 * replaces all hole rows with the given list. If recurring dates were staged in the session, it
 * also replaces the stored dates and clears the staging keys. UpdateRecDates only creates a bare
 * original builder when none exists yet, so that dates can be attached to it. Each method opens
 * its own context, and both fall back to the logged-in user's course.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Fenvoria.Models
{
    public partial class GF_CourseBuilder
    {
        #region Course Builder

        /// <summary>
        /// Saves a course map: the builder (new when courseBuilderId is "0" or empty; a new original
        /// takes over the course's existing original), its holes replacing the old ones, and the
        /// recurring dates that CheckRecurringDates kept in the session.
        /// </summary>
        public bool SaveCourseBuilder(string buildBy, long courseId, string golferComments, string title, string coordinateType, string dateFrom, string dateTo, string courseBuilderId, string status, List<courseHoleDetail> holes, string callFrom, out string message, out long id)
        {
            long builderId;
            // TryParse leaves builderId at 0 for "0", empty, null or non-numeric text, so all of
            // these take the new-or-original path below.
            long.TryParse(courseBuilderId, out builderId);
            // A courseId of 0 means the course of the current login session.
            if (courseId == 0)
                courseId = LoginInfo.CourseId;
            bool isNew;

            using (var db = new FenvoriaEntities())
            {
                GF_CourseBuilder builder = null;
                // An id that matches no live row leaves builder null, so a deleted or unknown id
                // produces a new row rather than an error.
                if (builderId > 0)
                    builder = db.GF_CourseBuilder.FirstOrDefault(x => x.ID == builderId && x.Status != StatusType.Delete);
                else if (coordinateType == Models.CoordinateType.LoadOriginal)
                    builder = db.GF_CourseBuilder.FirstOrDefault(x => x.CourseID == courseId && x.CoordinateType == Models.CoordinateType.LoadOriginal && x.Status != StatusType.Delete);
                isNew = builder == null;
                if (isNew)
                {
                    builder = new GF_CourseBuilder { Status = StatusType.Active, CREATED_DATE = DateTime.UtcNow };
                    db.GF_CourseBuilder.Add(builder);
                }

                // These fields are overwritten on both new and existing rows.
                builder.CourseID = courseId;
                builder.Title = title;
                builder.BuildBy = buildBy;
                builder.CoordinateType = coordinateType;
                builder.GolferComments = golferComments;
                // Unparseable or empty date text is stored as null (see ToDate).
                builder.DateFrom = ToDate(dateFrom);
                builder.DateTo = ToDate(dateTo);
                // The page's status list is the approval (Pending/Approved/Rejected); a new row is active.
                builder.IS_APPROVED = status == "A";

                // Without an HTTP context or session, recDates stays null, and the stored
                // recurring dates and description are left as they are.
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                var recDates = session == null ? null : session["RecurringTempDatesForSubmit"] as List<DateTime?>;
                if (recDates != null)
                    builder.RecDateDescription = Convert.ToString(session["RecurringDescriptionForSubmit"]);
                // This first save gives a new builder its ID, which the hole and date rows below
                // need as their foreign key.
                db.SaveChanges();
                id = builder.ID;

                long newId = builder.ID;
                // Holes are replaced, not merged; a null or empty list removes every hole of the
                // builder.
                db.GF_CourseBuilderHolesDetail.RemoveRange(db.GF_CourseBuilderHolesDetail.Where(x => x.CourseBuilderID == newId));
                foreach (var hole in holes ?? new List<courseHoleDetail>())
                {
                    db.GF_CourseBuilderHolesDetail.Add(new GF_CourseBuilderHolesDetail
                    {
                        CourseBuilderID = newId,
                        HoleNumber = hole.HoleNumber,
                        Latitude = hole.Latitude,
                        Longitude = hole.Longitude,
                        DragItemType = hole.DragItemType
                    });
                }

                if (recDates != null)
                {
                    db.GF_CourseBuilderRecDates.RemoveRange(db.GF_CourseBuilderRecDates.Where(x => x.CourseBuilderId == newId));
                    // Null entries are dropped and repeats are stored once, so staged [d1, null,
                    // d1, d2] become rows for d1 and d2.
                    foreach (var date in recDates.Where(x => x.HasValue).Distinct())
                        db.GF_CourseBuilderRecDates.Add(new GF_CourseBuilderRecDates { CourseBuilderId = newId, CourseId = courseId, RecDate = date, Status = StatusType.Active });
                    // Clearing the staging keys makes a later save that has no new staging keep
                    // the stored dates instead of applying the same list again.
                    session["RecurringTempDatesForSubmit"] = null;
                    session["RecurringDescriptionForSubmit"] = null;
                }
                db.SaveChanges();
            }

            // Every path that reaches here returns true; a failing database call throws instead.
            message = isNew ? "Course map saved successfully." : "Course map updated successfully.";
            return true;
        }

        /// <summary>
        /// Creates the builder of the recurring dates (with its title, as the course's original built by
        /// the course admin) when courseBuilderId is 0, and answers its id there.
        /// </summary>
        public bool UpdateRecDates(string title, ref long courseBuilderId)
        {
            // An existing id is left unchanged and the method reports false without touching the
            // database.
            if (courseBuilderId > 0)
                return false;
            using (var db = new FenvoriaEntities())
            {
                var builder = new GF_CourseBuilder
                {
                    Title = title,
                    CourseID = LoginInfo.CourseId,
                    BuildBy = UserType.CourseAdmin,
                    CoordinateType = Models.CoordinateType.LoadOriginal,
                    Status = StatusType.Active,
                    CREATED_DATE = DateTime.UtcNow
                };
                db.GF_CourseBuilder.Add(builder);
                db.SaveChanges();
                // The ref parameter hands the new row's ID back to the caller.
                courseBuilderId = builder.ID;
            }
            return true;
        }

        private static DateTime? ToDate(string value)
        {
            DateTime date;
            // TryParse uses the current culture and returns false on null, so null, empty or
            // unreadable text becomes null.
            return DateTime.TryParse(value, out date) ? date : (DateTime?)null;
        }

        #endregion
    }
}
