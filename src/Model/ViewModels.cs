/*
 * Defines the shapes that admin pages and JSON replies use for orders, coupons, golfer approval,
 * course-builder history, course details and commission rows. AdmResp is the only one with logic.
 * Setting its refund or history list stores detached copies made by Plain, so the serializer sees
 * column values only and, for refunds, a plain copy of the order row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Model
{
    public class AdminOrders
    {
        /// <summary>
        /// The element shape of lstAllOrders is whatever the filling code projects, since the
        /// sequence is dynamic.
        /// </summary>
        public IEnumerable<dynamic> lstAllOrders { get; set; }
    }

    /// <summary>The coupon form.</summary>
    public class PromoCode
    {
        public long ID { get; set; }
        public long EditID { get; set; }
    }

    public class Coupons
    {
        public long id { get; set; }
        public bool valid { get; set; }
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }
        public string pType { get; set; }
        public string title { get; set; }
        public string desc { get; set; }
        public string code { get; set; }
        public decimal? discount { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public long? courseID { get; set; }
        public string courseName { get; set; }
        public string picURL { get; set; }
    }

    public class AdmGolferNstatus
    {
        public GF_Golfer user { get; set; }
        public bool isapprv { get; set; }
    }

    public class AdmResp
    {
        public bool success { get; set; }
        public bool flag { get; set; }
        public string msg { get; set; }
        public long courseID { get; set; }
        public List<string> validationErrors { get; set; }
        /// <summary>
        /// lstPromotions is dynamic as well, while PromoCode holds one coupon in the Coupons shape.
        /// </summary>
        public IEnumerable<dynamic> lstPromotions { get; set; }
        public Coupons PromoCode { get; set; }
        // The lists keep plain copies of the rows: the serializer follows every navigation of a
        // lazy-loading proxy (it does not see [ScriptIgnore] on the proxy's overrides).
        public List<GF_RefundRequest> lstRefunds
        {
            get { return refunds; }
            // Each refund is copied without navigations and then given a plain copy of its order,
            // so the reply keeps the order's columns but none of the order's own links. A null
            // list stays null, and the copies are made at the moment of setting.
            set { refunds = value == null ? null : value.Select(x => { var c = Plain(x); c.GF_Order = Plain(x.GF_Order); return c; }).ToList(); }
        }
        public List<GF_CourseBuilder> lstHistory
        {
            get { return history; }
            // History rows keep only their columns, so GF_Golfer is dropped.
            set { history = value == null ? null : value.Select(Plain).ToList(); }
        }
        public AdmGolferNstatus userx { get; set; }

        private List<GF_RefundRequest> refunds;
        private List<GF_CourseBuilder> history;

        /// <summary>A copy of the row's columns, without its navigations.</summary>
        private static T Plain<T>(T row) where T : class, new()
        {
            // A null row, such as a refund without an order, copies to null.
            if (row == null)
                return null;
            var copy = new T();
            // Only writable properties with a non-virtual getter are copied. Navigations are
            // virtual and so are skipped. Each value is assigned as is, which for these rows means
            // strings, numbers and dates.
            foreach (var p in typeof(T).GetProperties().Where(p => p.CanWrite && !p.GetGetMethod().IsVirtual))
                p.SetValue(copy, p.GetValue(row));
            return copy;
        }
    }

    public class CourseBuilderHistory
    {
        /// <summary>
        /// Unlike AdmResp, these lists hold the rows as given, navigations included.
        /// </summary>
        public List<GF_RefundRequest> lstRefunds { get; set; }
        public List<GF_CourseBuilder> lstHistory { get; set; }
    }

    /// <summary>The course form of the edit history.</summary>
    public class CourseDetail
    {
        public long ID { get; set; }
        public long? USER_ID { get; set; }
        public string COURSE_NAME { get; set; }
        public string CITY_NAME { get; set; }
        public string STATE_NAME { get; set; }
        public string ADDRESS { get; set; }
        public string ATTCHMENT_URL_1 { get; set; }
        public string ATTCHMENT_URL_2 { get; set; }
        public int? NO_OF_HOLES { get; set; }
        public string COURSE_LENGTH { get; set; }
        public string PARKING_DESC { get; set; }
        public int? HOLE_CLOSE_MINS { get; set; }
        public string HOLE_FIRST_LAST_TIME { get; set; }
        public int? CHECK_IN_BEFORE_HOURS { get; set; }
        public string CANCELLATION { get; set; }
        public DateTime? HOLE_FIRST_ARRIVAL_TIME { get; set; }
        public DateTime? HOLE_LAST_ARRIVAL_TIME { get; set; }
    }

    /// <summary>A row of the commission report.</summary>
    public class CommissionReportRow
    {
        public decimal? Price { get; set; }
        public decimal? Tax3 { get; set; }
        public decimal? Tax1 { get; set; }
        public string Date { get; set; }
        public decimal? TaxFee { get; set; }
    }
}
