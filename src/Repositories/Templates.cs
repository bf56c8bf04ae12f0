using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Repositories
{
    /// <summary>
    /// The course's SMTP settings (one row per course).
    /// </summary>
    public class Templates
    {
        public List<GF_SMTPSettings> GetSMTPSettings(long courseId)
        {
            using (var db = new FenvoriaEntities())
                return db.GF_SMTPSettings.Where(x => x.CourseID == courseId).ToList();
        }

        /// <summary>
        /// Inserts the course's row, or updates it when there is one.
        /// </summary>
        public bool SaveSMTP(GF_SMTPSettings obj)
        {
            using (var db = new FenvoriaEntities())
            {
                var row = db.GF_SMTPSettings.FirstOrDefault(x => x.CourseID == obj.CourseID);
                if (row == null)
                    db.GF_SMTPSettings.Add(obj);
                else
                {
                    obj.ID = row.ID;
                    db.Entry(row).CurrentValues.SetValues(obj);
                }
                return db.SaveChanges() >= 0;
            }
        }
    }
}
