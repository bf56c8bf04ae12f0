using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public partial class Course
    {
        /// <summary>
        /// The messages to and from the golfer, newest first, page pageNo (from 1) of pageSize, with their total.
        /// The other arguments (the receiver, kind flags of the caller) do not narrow the list.
        /// </summary>
        public List<object> GetMsgsfromGolfer(long golferId, long userId, int pageNo, int pageSize, out int totalRecords, string msgTo, bool a, string b, bool c)
        {
            using (var db = new FenvoriaEntities())
            {
                var messages = db.GF_Messages.Where(x => (x.MsgTo == golferId && x.IsMessagesToGolfer) || (x.MsgFrom == golferId && x.IsMessagesFromGolfer));
                totalRecords = messages.Count();
                return messages.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.ID)
                    .Skip((Math.Max(pageNo, 1) - 1) * pageSize).Take(pageSize).ToList()
                    .Select(x => (object)new { x.ID, x.MsgFrom, x.MsgTo, x.Message, FromGolfer = x.IsMessagesFromGolfer, CreatedDate = x.CreatedDate.ToString("yyyy-MM-dd HH:mm") })
                    .ToList();
            }
        }
    }
}
