/*
 * Plain data shapes returned to callers: the order list row with its items, online staff, the
 * answer of a state change, and further rows for golfers, users and course holes.
 */
using System;
using System.Collections.Generic;

namespace Fenvoria.Models
{
    /// <summary>An order as the order lists show it.</summary>
    public class OrderData
    {
        public long orderID { get; set; }
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// Whole minutes since the order was placed, never negative, as Order computes it.
        /// </summary>
        public double TimeElapsed { get; set; }
        public string golferName { get; set; }
        public decimal billAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal GolferPlatformFee { get; set; }
        /// <summary>
        /// The stored grand total, or when there is none, the bill plus tax and fee minus discount.
        /// </summary>
        public decimal Total { get; set; }
        public List<OrderItem> itemsOrdered { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// A color string chosen by the order's age, changing at 10 and 20 minutes.
        /// </summary>
        public string HEXColor { get; set; }
        public string OrderType { get; set; }
        /// <summary>
        /// The distinct category types of the items, joined by commas without spaces.
        /// </summary>
        public string orderInclude { get; set; }
        /// <summary>
        /// Either "Ready" or "Preparing".
        /// </summary>
        public string ReadyStatus { get; set; }
        public bool IsNew { get; set; }
    }

    public class OrderItem
    {
        public string Name { get; set; }
        /// <summary>
        /// Zero when the stored quantity is missing.
        /// </summary>
        public int Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public List<string> Options { get; set; }
    }

    public class ActiveCourseUser
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string UserType { get; set; }
    }

    /// <summary>The answer of an order state change: Status 1 on success, else Error says why.</summary>
    public class resultSet
    {
        public int Status { get; set; }
        /// <summary>
        /// Set by Order to an empty string on success, never null.
        /// </summary>
        public string Error { get; set; }
    }

    public class GolfersWithOrders
    {
        public long Id { get; set; }
        public string Admin_Name { get; set; }
        public string Email { get; set; }
        public string Admin_Latitude { get; set; }
        public string Admin_Longitude { get; set; }
        public int OrderCount { get; set; }
        public string EID { get; set; }
    }

    public class OnLineUsers
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
    }

    public class courseHoleDetail
    {
        public int HoleNumber { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string DragItemType { get; set; }
    }
}
