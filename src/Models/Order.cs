using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvoria.Models
{
    public class Order
    {
        public IEnumerable<OrderData> viewOrders(string searchText, string orderType, string orderInclude, string sidx, string sord, int page, int rows, ref int totalRecords) { throw new NotImplementedException(); }
        public IEnumerable<OrderData> viewIncommingOrders(string searchText, string sidx, string sord, int page, int rows, ref int totalRecords) { throw new NotImplementedException(); }
        public List<OrderData> getOrderByID(long orderID) { throw new NotImplementedException(); }
        public List<ActiveCourseUser> getActiveCourseUser() { throw new NotImplementedException(); }
        public resultSet changeOrderStatus(long orderID) { throw new NotImplementedException(); }
        public resultSet AcceptRejectOrdersStatus(long orderID, string status) { throw new NotImplementedException(); }
        public resultSet PickupOrdersStatus(long orderID) { throw new NotImplementedException(); }
        public resultSet DeliveryOrdersStatus(long orderID) { throw new NotImplementedException(); }
        public long getCurrentDayMissedOrder() { throw new NotImplementedException(); }
    }
}
