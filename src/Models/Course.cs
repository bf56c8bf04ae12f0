using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class Course
    {
        #region Course details and settings
        /// <summary>
        /// Saves the course admin's edit of the details of the logged-in course (never another one).
        /// </summary>
        public bool updateCourseInfoByCourseAdmin(GF_CourseInfo obj)
        {
            using (var db = new FenvoriaEntities())
            {
                var row = db.GF_CourseInfo.FirstOrDefault(x => x.ID == LoginInfo.CourseId);
                if (row == null)
                    return false;
                row.COURSE_NAME = obj.COURSE_NAME;
                row.ADDRESS = obj.ADDRESS;
                row.CITY_NAME = obj.CITY_NAME;
                row.STATE_NAME = obj.STATE_NAME;
                row.COUNTY_NAME = obj.COUNTY_NAME;
                row.COUNTRY_NAME = obj.COUNTRY_NAME;
                row.LATITUDE = obj.LATITUDE;
                row.LONGITUDE = obj.LONGITUDE;
                row.PartnershipStatus = obj.PartnershipStatus;
                row.USER_ID = obj.USER_ID;
                row.NO_OF_HOLES = obj.NO_OF_HOLES;
                row.COURSE_LENGTH = obj.COURSE_LENGTH;
                row.PARKING_DESC = obj.PARKING_DESC;
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Saves the settings part of the logged-in course.
        /// </summary>
        public bool updateCourseSettingsbyCourseAdmin(GF_CourseInfo obj)
        {
            using (var db = new FenvoriaEntities())
            {
                var row = db.GF_CourseInfo.FirstOrDefault(x => x.ID == LoginInfo.CourseId);
                if (row == null)
                    return false;
                row.PartnershipStatus = obj.PartnershipStatus;
                row.HOLE_CLOSE_MINS = obj.HOLE_CLOSE_MINS;
                row.HOLE_FIRST_LAST_TIME = obj.HOLE_FIRST_LAST_TIME;
                row.CHECK_IN_BEFORE_HOURS = obj.CHECK_IN_BEFORE_HOURS;
                row.CANCELLATION = obj.CANCELLATION;
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// The users of the logged-in course (ID, Name), not deleted ones.
        /// </summary>
        public IEnumerable<object> GetCourseUser()
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                return db.GF_AdminUsers.Where(x => x.CourseId == courseId && x.Status != StatusType.Delete)
                    .OrderBy(x => x.FirstName).ToList()
                    .Select(x => new { ID = x.ID, Name = x.FirstName + " " + x.LastName }).ToList();
            }
        }

        /// <summary>
        /// The counties of the active courses (COUNTY_NAME).
        /// </summary>
        public IEnumerable<object> GetAllActiveCounties()
        {
            return CourseValues(x => x.COUNTY_NAME).Select(x => new { COUNTY_NAME = x }).ToList();
        }

        /// <summary>
        /// The countries of the active courses (COUNTRY_NAME).
        /// </summary>
        public IEnumerable<object> GetAllActiveCountiesCourse()
        {
            return CourseValues(x => x.COUNTRY_NAME).Select(x => new { COUNTRY_NAME = x }).ToList();
        }

        /// <summary>
        /// The states of the courses (ID and Name are both the state's name, the value the course stores).
        /// </summary>
        public IEnumerable<object> GetState()
        {
            return CourseValues(x => x.STATE_NAME).Select(x => new { ID = x, Name = x }).ToList();
        }

        /// <summary>
        /// Distinct non-empty values of one column over the active courses and the logged-in one.
        /// </summary>
        private List<string> CourseValues(System.Linq.Expressions.Expression<Func<GF_CourseInfo, string>> column)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                return db.GF_CourseInfo.Where(x => x.Status == StatusType.Active || x.ID == courseId)
                    .Select(column).Where(x => x != null && x != "").Distinct().OrderBy(x => x).ToList();
            }
        }
        #endregion
    }
}
