/*
 * Reads and changes the food and pro-shop orders of the logged-in course, and each public method
 * opens and disposes its own FenvoriaEntities context. The list methods filter GF_Order rows in
 * the database and load them with golfer, items, categories and chosen options. Each row becomes
 * an OrderData with its elapsed minutes, totals and flags, and the list is then searched, sorted
 * and paged in memory. Every state change goes through Change, which loads one order of the course
 * and runs a rule that either edits the order or returns an error. Change saves only when no error
 * came back.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Fenvoria.Models
{
    /// <summary>
    /// The food and pro-shop orders of the logged-in course. States in GF_Order: new (IsAccepted null),
    /// rejected (IsAccepted false), accepted (IsAccepted true), ready (IsReady), done (IsPickup for a
    /// pickup order, IsDelivered for a delivery order). Times are UTC.
    /// </summary>
    public class Order
    {
        /// <summary>An accepted order counts as new in the active list for these minutes after it was placed.</summary>
        public const int NewMinutes = 5;
        /// <summary>A new order of today that nobody accepted within these minutes is missed.</summary>
        public const int MissedMinutes = 10;

        /// <summary>UTC now without a kind, so that SQLite compares it with the stored dates as plain text.</summary>
        private static DateTime Now
        {
            get { return DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified); }
        }

        #region Lists

        /// <summary>Accepted orders not yet picked up or delivered.</summary>
        public IEnumerable<OrderData> viewOrders(string searchText, string orderType, string orderInclude, string sidx, string sord, int page, int rows, ref int totalRecords)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                // The != true tests also keep rows where IsPickup or IsDelivered is null, so an
                // accepted order stays in this list until one of them is true.
                var query = db.GF_Order.Where(x => x.CourseID == courseId && x.IsAccepted == true && x.IsPickup != true && x.IsDelivered != true);
                if (!string.IsNullOrEmpty(orderType))
                    query = query.Where(x => x.OrderType == orderType);
                // orderInclude is built per order from its category types, so that filter runs in
                // memory after loading; the filter value must equal one comma-separated entry,
                // ignoring case.
                var list = ToOrderData(query);
                if (!string.IsNullOrEmpty(orderInclude))
                    list = list.Where(x => x.orderInclude.Split(',').Contains(orderInclude, StringComparer.OrdinalIgnoreCase)).ToList();
                return Page(list, searchText, sidx, sord, page, rows, ref totalRecords);
            }
        }

        /// <summary>The new orders of today, which nobody accepted or rejected yet.</summary>
        public IEnumerable<OrderData> viewIncommingOrders(string searchText, string sidx, string sord, int page, int rows, ref int totalRecords)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                DateTime today = Now.Date;
                // Only orders placed on or after UTC midnight count, so a new order from an
                // earlier day is left out of this list.
                var list = ToOrderData(db.GF_Order.Where(x => x.CourseID == courseId && x.IsAccepted == null && x.OrderDate >= today));
                return Page(list, searchText, sidx, sord, page, rows, ref totalRecords);
            }
        }

        public List<OrderData> getOrderByID(long orderID)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                // Gives a list with one entry, or an empty list when the id is not an order of
                // this course.
                return ToOrderData(db.GF_Order.Where(x => x.ID == orderID && x.CourseID == courseId));
            }
        }

        /// <summary>The course's staff that is online, with their positions.</summary>
        public List<ActiveCourseUser> getActiveCourseUser()
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                // The first ToList makes the name joining and Trim run in memory; a user with an
                // empty first name gets just the last name, and super admins are left out.
                return db.GF_AdminUsers
                    .Where(x => x.CourseId == courseId && x.IsOnline == true && x.Status == StatusType.Active && x.Type != UserType.SuperAdmin)
                    .OrderBy(x => x.FirstName).ToList()
                    .Select(x => new ActiveCourseUser { Id = x.ID, Name = (x.FirstName + " " + x.LastName).Trim(), Latitude = x.Latitude, Longitude = x.Longitude, UserType = x.Type })
                    .ToList();
            }
        }

        /// <summary>Today's orders still new <see cref="MissedMinutes"/> after they were placed.</summary>
        public long getCurrentDayMissedOrder()
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                // Example: at 12:30 UTC late is 12:20, so a still-new order placed between
                // midnight and 12:20 counts, and one placed at 12:25 does not yet.
                DateTime today = Now.Date, late = Now.AddMinutes(-MissedMinutes);
                return db.GF_Order.Count(x => x.CourseID == courseId && x.IsAccepted == null && x.OrderDate >= today && x.OrderDate <= late);
            }
        }

        private static List<OrderData> ToOrderData(IQueryable<GF_Order> query)
        {
            // One now value serves the whole batch, so every order's elapsed minutes are measured
            // from the same instant.
            DateTime now = Now;
            return query
                .Include(x => x.GF_Golfer)
                .Include(x => x.GF_OrderDetails.Select(y => y.GF_MenuItems.GF_SubCategory.GF_Category))
                .Include(x => x.GF_OrderDetails.Select(y => y.GF_OrderMenuOptionDetail))
                .ToList()
                .Select(x => ToOrderData(x, now))
                .ToList();
        }

        private static OrderData ToOrderData(GF_Order x, DateTime now)
        {
            // A missing quantity or unit price counts as zero, so such a line adds nothing to the
            // bill.
            var items = x.GF_OrderDetails.Select(y => new OrderItem
            {
                Name = y.GF_MenuItems.Name,
                Quantity = y.Quantity ?? 0,
                UnitPrice = y.UnitPrice ?? 0,
                Options = y.GF_OrderMenuOptionDetail.Select(o => o.MenuOptionName).ToList()
            }).ToList();
            // Example: lines of 5.00 x 2 and 1.50 x 1 give a bill of 11.50.
            decimal bill = items.Sum(y => y.UnitPrice * y.Quantity);
            // Whole minutes are floored and never negative, so 12:00:00 to 12:07:40 gives 7 and a
            // future OrderDate gives 0; an order with no date also gives 0 and so counts as new.
            double elapsed = x.OrderDate.HasValue ? Math.Max(0, Math.Floor((now - x.OrderDate.Value).TotalMinutes)) : 0;
            return new OrderData
            {
                orderID = x.ID,
                OrderDate = x.OrderDate,
                TimeElapsed = elapsed,
                golferName = x.GF_Golfer == null ? "" : (x.GF_Golfer.FirstName + " " + x.GF_Golfer.LastName).Trim(),
                billAmount = bill,
                TaxAmount = x.TaxAmount ?? 0,
                GolferPlatformFee = x.GolferPlatformFee ?? 0,
                Total = x.GrandTotal ?? bill + (x.TaxAmount ?? 0) + (x.GolferPlatformFee ?? 0) - (x.DiscountAmt ?? 0),
                itemsOrdered = items,
                Latitude = x.GF_Golfer == null ? "" : x.GF_Golfer.Latitude,
                Longitude = x.GF_Golfer == null ? "" : x.GF_Golfer.Longitude,
                HEXColor = elapsed < 10 ? "#2E7D32" : elapsed < 20 ? "#F9A825" : "#C62828",
                OrderType = x.OrderType,
                orderInclude = string.Join(",", x.GF_OrderDetails.Select(y => y.GF_MenuItems.GF_SubCategory.GF_Category.Type).Distinct()),
                ReadyStatus = x.IsReady == true ? "Ready" : "Preparing",
                IsNew = elapsed < NewMinutes
            };
        }

        /// <summary>Search (golfer name or order id), sort and page of a list.</summary>
        private static IEnumerable<OrderData> Page(List<OrderData> list, string searchText, string sidx, string sord, int page, int rows, ref int totalRecords)
        {
            IEnumerable<OrderData> result = list;
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                string text = searchText.Trim();
                // Matches a golfer name substring ignoring case, or the exact order id as text, so
                // "12" finds order 12 but not order 120.
                result = result.Where(x => x.golferName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || x.orderID.ToString() == text);
            }
            Func<OrderData, object> key;
            // The column name is matched ignoring case, and an unknown or null column falls back
            // to order id.
            switch ((sidx ?? "").ToLower())
            {
                case "orderdate": key = x => x.OrderDate; break;
                case "timeelapsed": key = x => x.TimeElapsed; break;
                case "username": case "golfername": key = x => x.golferName; break;
                case "ordertotal": case "billamount": key = x => x.billAmount; break;
                case "total": key = x => x.Total; break;
                default: key = x => x.orderID; break;
            }
            // Only "desc" exactly sorts descending; any other sord, null included, sorts
            // ascending.
            result = sord == "desc" ? result.OrderByDescending(key) : result.OrderBy(key);
            var all = result.ToList();
            // totalRecords is the count after search and before paging.
            totalRecords = all.Count;
            // Page numbers below 1 are treated as 1; example: page 3 with 10 rows skips 20 and
            // takes up to 10.
            return all.Skip((Math.Max(page, 1) - 1) * rows).Take(rows).ToList();
        }

        #endregion

        #region State changes

        /// <summary>The next state of an accepted order: ready, then picked up or delivered by its order type.</summary>
        public resultSet changeOrderStatus(long orderID)
        {
            return Change(orderID, x =>
            {
                // The first call on an accepted, open, not-ready order only marks it ready; the
                // next call finishes it by the order's own type.
                if (x.IsAccepted == true && x.IsPickup != true && x.IsDelivered != true && x.IsReady != true)
                {
                    x.IsReady = true;
                    return null;
                }
                // Finish also gives the error for an order that is not accepted or already closed.
                return Finish(x, x.OrderType);
            });
        }

        /// <summary>Accepts (status "A") or rejects ("R") a new order; the accepting user takes it.</summary>
        public resultSet AcceptRejectOrdersStatus(long orderID, string status)
        {
            return Change(orderID, x =>
            {
                if (status != "A" && status != "R")
                    return "Unknown status.";
                // A decision is taken only once: a second accept or reject returns an error and
                // saves nothing.
                if (x.IsAccepted != null)
                    return x.IsAccepted == true ? "Order is already accepted." : "Order is already rejected.";
                x.IsAccepted = status == "A";
                if (status == "A")
                {
                    // The accepting user becomes the kitchen user, the pro-shop user or both,
                    // depending on which category types the items have.
                    var types = x.GF_OrderDetails.Select(y => y.GF_MenuItems.GF_SubCategory.GF_Category.Type).ToList();
                    if (types.Contains(FoodCategoryType.Kitchen))
                        x.KitchenId = LoginInfo.UserId;
                    if (types.Contains(FoodCategoryType.Proshop))
                        x.ProShopID = LoginInfo.UserId;
                }
                return null;
            });
        }

        public resultSet PickupOrdersStatus(long orderID)
        {
            return Change(orderID, x => Finish(x, OrderType.Pickup));
        }

        public resultSet DeliveryOrdersStatus(long orderID)
        {
            return Change(orderID, x => Finish(x, OrderType.Delivery));
        }

        /// <summary>Marks an accepted, open order of the given type picked up or delivered; else says why not.</summary>
        private static string Finish(GF_Order x, string type)
        {
            // The checks run in this order, so an order that is both unaccepted and of the wrong
            // type reports that it is not accepted.
            if (x.IsAccepted != true)
                return "Order is not accepted.";
            if (x.IsPickup == true || x.IsDelivered == true)
                return x.IsPickup == true ? "Order is already picked up." : "Order is already delivered.";
            if (type != OrderType.Pickup && type != OrderType.Delivery)
                return "Unknown order type.";
            if (x.OrderType != type)
                return "Order is not a " + OrderType.GetFullOrderType(type).ToLower() + " order.";
            if (type == OrderType.Pickup)
                x.IsPickup = true;
            else
            {
                x.IsDelivered = true;
                // An existing CartieId is kept; only an empty one takes the current user.
                x.CartieId = x.CartieId ?? LoginInfo.UserId;
            }
            return null;
        }

        /// <summary>Applies a change (null = allowed, else the error) to an order of the course and saves it.</summary>
        private static resultSet Change(long orderID, Func<GF_Order, string> change)
        {
            using (var db = new FenvoriaEntities())
            {
                long courseId = LoginInfo.CourseId;
                var order = db.GF_Order.FirstOrDefault(x => x.ID == orderID && x.CourseID == courseId);
                // A missing order, or one of another course, gives "Order not found." without
                // running the rule.
                string error = order == null ? "Order not found." : change(order);
                // Saving only when the rule returns null keeps a refused change out of the
                // database.
                if (error == null)
                    db.SaveChanges();
                return new resultSet { Status = error == null ? 1 : 0, Error = error ?? "" };
            }
        }

        #endregion
    }
}
