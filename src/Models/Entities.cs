/*
 * Declares the database entities for admin users and rights, courses and the course builder,
 * golfers and messages, food menus, promo codes, orders and refunds. Mapping comes from data
 * annotations: [Required] fails validation on empty values, [NotMapped] properties live only in
 * memory, [ForeignKey] names the scalar column behind a navigation, and [Key] marks a key that
 * doesn't follow the ID convention. Navigations are virtual so Entity Framework can lazy-load them
 * through proxies. Most carry [ScriptIgnore] to keep the JavaScriptSerializer behind Json from
 * walking into related rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web.Script.Serialization;

namespace Fenvoria.Models
{
    #region Users and roles
    public partial class GF_AdminUsers
    {
        /// <summary>
        /// A property named ID is the key by convention, here and in the other classes that have
        /// one.
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// [Required] makes validation reject an empty user name; Password has no such rule, so a
        /// record validates without it.
        /// </summary>
        [Required]
        public string UserName { get; set; }
        public string Password { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        public string Email { get; set; }
        public string Image { get; set; }
        public string Type { get; set; }
        public long? RoleId { get; set; }
        public long? CourseId { get; set; }
        public string Status { get; set; }
        public int? LoginAttempt { get; set; }
        public DateTime? LastLoginAttempt { get; set; }
        public DateTime? LastLogin { get; set; }
        public string LastLoginIP { get; set; }
        public bool? IsOnline { get; set; }
        public DateTime? LastActivity { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Active is a view over Status: "A" reads true, and any other value, "D" or null included,
        /// reads false. Setting false writes "I", never "D".
        /// </summary>
        [NotMapped]
        public bool Active { get { return Status == StatusType.Active; } set { Status = value ? StatusType.Active : StatusType.InActive; } }
        /// <summary>
        /// UserType, Role and CourseName are not columns; they stay null unless code sets them
        /// after loading.
        /// </summary>
        [NotMapped]
        public string UserType { get; set; }
        [NotMapped]
        public string Role { get; set; }
        [NotMapped]
        public string CourseName { get; set; }
    }

    public partial class GF_Roles
    {
        public long ID { get; set; }
        [Required]
        public string Name { get; set; }
        public long? CourseID { get; set; }
        public string Status { get; set; }
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Maps onto Status the same way as GF_AdminUsers.Active.
        /// </summary>
        [NotMapped]
        public bool Active { get { return Status == StatusType.Active; } set { Status = value ? StatusType.Active : StatusType.InActive; } }
        /// <summary>The role's rights: one row for each module of GF_Modules.</summary>
        [NotMapped]
        public List<GF_RoleModules> Modules { get; set; }
    }

    public partial class GF_Modules
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public long? GroupId { get; set; }
    }

    public partial class GF_Modules_Group
    {
        /// <summary>
        /// [Key] is needed because MD_Id matches neither ID nor GF_Modules_GroupId, so the naming
        /// convention would find no key.
        /// </summary>
        [Key]
        public long MD_Id { get; set; }
        public string GroupName { get; set; }
    }

    public partial class GF_RoleModules
    {
        /// <summary>
        /// One row per role and module, with the four flags Read, Add, Update and Delete that
        /// AccessModule copies into ViewBag strings.
        /// </summary>
        public long ID { get; set; }
        public long RoleId { get; set; }
        public long ModuleId { get; set; }
        public bool ReadFlag { get; set; }
        public bool AddFlag { get; set; }
        public bool UpdateFlag { get; set; }
        public bool DeleteFlag { get; set; }
        /// <summary>
        /// The ForeignKey ties this navigation to ModuleId; it has no [ScriptIgnore], so
        /// serialising a loaded row also writes its module.
        /// </summary>
        [ForeignKey("ModuleId")]
        public virtual GF_Modules GF_Modules { get; set; }
    }

    public partial class GF_Settings
    {
        /// <summary>
        /// Settings are name and value text pairs; CourseID is nullable, so a row need not belong
        /// to a course.
        /// </summary>
        public long ID { get; set; }
        public long? CourseID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
    #endregion

    #region Course
    public partial class GF_CourseInfo
    {
        /// <summary>
        /// With no [Column] attributes, these upper-case property names are the column names;
        /// latitude and longitude are kept as text, and every date and count is nullable.
        /// </summary>
        public long ID { get; set; }
        public string COURSE_NAME { get; set; }
        public string ADDRESS { get; set; }
        public string CITY_NAME { get; set; }
        public string STATE_NAME { get; set; }
        public string COUNTY_NAME { get; set; }
        public string COUNTRY_NAME { get; set; }
        public string LATITUDE { get; set; }
        public string LONGITUDE { get; set; }
        public string PartnershipStatus { get; set; }
        public long? ClubHouseID { get; set; }
        public string Status { get; set; }
        public long? USER_ID { get; set; }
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
        public int? IS_IMPORTED { get; set; }
        public long? MAIN_COURSE_ID { get; set; }
        public string SUB_COURSE_TYPE { get; set; }
        public long? SUB_COURSE_BUILDER_ID { get; set; }
        public DateTime? REGULAR_START_DATE { get; set; }
        public DateTime? REGULAR_END_DATE { get; set; }
        public DateTime? REPLAY_START_DATE { get; set; }
        public DateTime? REPLAY_END_DATE { get; set; }
        public DateTime? SUCCESSIVE_START_DATE { get; set; }
        public DateTime? SUCCESSIVE_END_DATE { get; set; }
        public DateTime? PREVILEGE_START_DATE { get; set; }
        public DateTime? PREVILEGE_END_DATE { get; set; }
        public DateTime? CREATED_DATE { get; set; }
    }

    public partial class GF_CourseBuilder
    {
        /// <summary>
        /// CourseID is required, but USER_ID is nullable, so the golfer link is optional and
        /// GF_Golfer is null when USER_ID is unset.
        /// </summary>
        public long ID { get; set; }
        public long CourseID { get; set; }
        public string Title { get; set; }
        public string BuildBy { get; set; }
        public string CoordinateType { get; set; }
        public string GolferComments { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string RecDateDescription { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// IS_APPROVED is a bool?, so null, false and true are three distinct states, and a test
        /// such as IS_APPROVED == true is false for null.
        /// </summary>
        public bool? IS_APPROVED { get; set; }
        public long? USER_ID { get; set; }
        public DateTime? CREATED_DATE { get; set; }
        [ForeignKey("USER_ID"), ScriptIgnore]
        public virtual GF_Golfer GF_Golfer { get; set; }
    }

    public partial class GF_CourseBuilderHolesDetail
    {
        /// <summary>
        /// CourseBuilderID links each row to its course builder, but there is no navigation for it
        /// here.
        /// </summary>
        public long ID { get; set; }
        public long CourseBuilderID { get; set; }
        public int? HoleNumber { get; set; }
        public string Title { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string DragItemType { get; set; }
        /// <summary>
        /// Yardages are nullable per tee, so an unset yardage stays null rather than 0.
        /// </summary>
        public int? WhiteTeeYards { get; set; }
        public int? BlueTeeYards { get; set; }
        public int? GoldTeeYards { get; set; }
        public int? BlackTeeYards { get; set; }
        public int? SilverTeeYards { get; set; }
        public int? RedTeeYards { get; set; }
        public int? GreenYards { get; set; }
        public int? Par { get; set; }
        public int? HoleHandicap { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Each schedule is a start and end pair of nullable dates.
        /// </summary>
        public DateTime? DateRegularStart { get; set; }
        public DateTime? DateRegularEnd { get; set; }
        public DateTime? DateReplayStart { get; set; }
        public DateTime? DateReplayEnd { get; set; }
        public DateTime? DateSuccessiveStart { get; set; }
        public DateTime? DateSuccessiveEnd { get; set; }
        public DateTime? DateStandardStart { get; set; }
        public DateTime? DateStandardEnd { get; set; }
        public DateTime? DateSpecialStart { get; set; }
        public DateTime? DateSpecialEnd { get; set; }
        public DateTime? DatePrivilageStart { get; set; }
        public DateTime? DatePrivilageEnd { get; set; }
    }

    public partial class GF_CourseBuilderRecDates
    {
        public long ID { get; set; }
        public long? CourseBuilderId { get; set; }
        public long? CourseId { get; set; }
        public DateTime? RecDate { get; set; }
        public string Status { get; set; }
    }

    public partial class GF_CourseBuilderExtraPackageInfo
    {
        public long ID { get; set; }
        public string PackageTitle { get; set; }
        public int? MinPlayer { get; set; }
        public int? MaxPlayer { get; set; }
        public decimal? PackagePrice { get; set; }
    }

    public partial class GF_PartTime_MemberClosePolicy
    {
        public long ID { get; set; }
        public DateTime? MemberStartDate { get; set; }
        public DateTime? MemberCloseDate { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string AfterDaysStTime { get; set; }
        public string AfterDaysEnTime { get; set; }
    }

    public partial class GF_SMTPSettings
    {
        public long ID { get; set; }
        public long CourseID { get; set; }
        public string AdminEmail { get; set; }
        public string FromEmail { get; set; }
        public string ReplyEmail { get; set; }
        public string SMTPHost { get; set; }
        /// <summary>
        /// SMTPPort is a plain int, so an unset port reads 0; SendEmail treats a port of 0 as
        /// keeping the client's default.
        /// </summary>
        public int SMTPPort { get; set; }
        public string SMTPUserName { get; set; }
        public string SMTPPassword { get; set; }
        /// <summary>
        /// SSL and TLS are separate columns; SMTPDetails copies both, and SendEmail turns on the
        /// client's encryption for either.
        /// </summary>
        public bool EnableSsl { get; set; }
        public bool EnableTls { get; set; }
    }
    #endregion

    #region Golfers
    public partial class GF_Golfer
    {
        /// <summary>
        /// A golfer has no navigation properties, so serialising one writes only these columns;
        /// CourseID is nullable.
        /// </summary>
        public long ID { get; set; }
        public long? CourseID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string StreetAddress { get; set; }
        public string Section { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string cartieNo { get; set; }
        public bool? IsOnline { get; set; }
        public DateTime? LastActivity { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// IsApprovedForOldCourse is an int, not a bool; AdmGolferNstatus keeps its own isapprv
        /// flag next to a golfer.
        /// </summary>
        public int IsApprovedForOldCourse { get; set; }
        public string Status { get; set; }
    }

    public partial class GF_GolferHoleTime
    {
        public long ID { get; set; }
        public long GolferID { get; set; }
        public long CourseID { get; set; }
        public int HoleNumber { get; set; }
        public string Tee { get; set; }
        public DateTime StartTime { get; set; }
    }

    public partial class GF_Messages
    {
        /// <summary>
        /// MsgFrom and MsgTo are plain IDs with no foreign keys or navigations here.
        /// </summary>
        public long ID { get; set; }
        public long MsgFrom { get; set; }
        public long MsgTo { get; set; }
        public string Message { get; set; }
        public bool IsMessagesFromGolfer { get; set; }
        public bool IsMessagesToGolfer { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public partial class ClassHistory
    {
        public enum HistoryType { EDIT_ADMIN_GOLFER_PROFILE }

        public long ID { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Action { get; set; }
        public long UserID { get; set; }
        public long ReferenceID { get; set; }
        public DateTime CreatedDate { get; set; }
    }
    #endregion

    #region Food and orders
    public partial class GF_Category
    {
        /// <summary>
        /// MenuItemList finds a category by Name, ignoring case, and uses its ID as the menu
        /// filter.
        /// </summary>
        public long ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public long? CourseID { get; set; }
        public string Status { get; set; }
    }

    public partial class GF_SubCategory
    {
        public long ID { get; set; }
        public long CategoryID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// CategoryID is a non-nullable long, so every sub-category must point at a category; the
        /// navigation is hidden from JSON.
        /// </summary>
        [ForeignKey("CategoryID"), ScriptIgnore]
        public virtual GF_Category GF_Category { get; set; }
    }

    public partial class GF_MenuItems
    {
        /// <summary>
        /// Each item belongs to one sub-category and has two lazy collections, course details and
        /// options, both hidden from JSON, so an item serialises without them.
        /// </summary>
        public long ID { get; set; }
        public long SubCategoryID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Amount is nullable; GF_CourseFoodItemDetail holds its own Price and CostPrice for a
        /// course's food item.
        /// </summary>
        public decimal? Amount { get; set; }
        public string Status { get; set; }
        [ForeignKey("SubCategoryID"), ScriptIgnore]
        public virtual GF_SubCategory GF_SubCategory { get; set; }
        [ScriptIgnore]
        public virtual ICollection<GF_CourseFoodItemDetail> GF_CourseFoodItemDetail { get; set; }
        [ScriptIgnore]
        public virtual ICollection<GF_MenuItemOption> GF_MenuItemOption { get; set; }
    }

    public partial class GF_MenuItemOption
    {
        public long ID { get; set; }
        public long MenuItemID { get; set; }
        public long? CourseID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        [ScriptIgnore]
        public virtual ICollection<GF_CourseFoodItemOption> GF_CourseFoodItemOption { get; set; }
        /// <summary>
        /// IsSelected is not stored; it exists only on the object in memory.
        /// </summary>
        [NotMapped]
        public bool IsSelected { get; set; }
    }

    public partial class GF_CourseFoodItem
    {
        public long ID { get; set; }
        public long CourseID { get; set; }
    }

    public partial class GF_CourseFoodItemDetail
    {
        public long ID { get; set; }
        public long CourseFoodItemID { get; set; }
        public long MenuItemID { get; set; }
        /// <summary>
        /// IsActive is the stored column; the [NotMapped] Active below is a separate bool, so
        /// setting one never changes the other.
        /// </summary>
        public bool? IsActive { get; set; }
        public int? Quantity { get; set; }
        public decimal? CostPrice { get; set; }
        public decimal? Price { get; set; }
        [ForeignKey("CourseFoodItemID"), ScriptIgnore]
        public virtual GF_CourseFoodItem GF_CourseFoodItem { get; set; }
        [ForeignKey("MenuItemID"), ScriptIgnore]
        public virtual GF_MenuItems GF_MenuItems { get; set; }
        [NotMapped]
        public bool Active { get; set; }
        /// <summary>
        /// ItemName and Itemoption are filled by code and never stored.
        /// </summary>
        [NotMapped]
        public string ItemName { get; set; }
        [NotMapped]
        public List<GF_MenuItemOption> Itemoption { get; set; }
    }

    public partial class GF_CourseFoodItemOption
    {
        public long ID { get; set; }
        public long MenuOptionID { get; set; }
        public long? CourseID { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// MenuOptionID is required and ties this row to one menu option, hidden from JSON;
        /// CourseID is nullable.
        /// </summary>
        [ForeignKey("MenuOptionID"), ScriptIgnore]
        public virtual GF_MenuItemOption GF_MenuItemOption { get; set; }
    }

    public partial class GF_PromoCode
    {
        public long ID { get; set; }
        public long? CourseID { get; set; }
        /// <summary>
        /// Only the code itself is required; discount, dates, reference and flags may all be null.
        /// </summary>
        [Required]
        public string PromoCode { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? Discount { get; set; }
        /// <summary>
        /// DiscountType and ReferenceType are plain text columns, so any string is accepted here.
        /// </summary>
        public string DiscountType { get; set; }
        public string ReferenceType { get; set; }
        public long? ReferenceID { get; set; }
        public DateTime? ValidFrom { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string PromoPicLink { get; set; }
        public int? NoOfUseEveryUser { get; set; }
        public bool? IsUserCanShare { get; set; }
        public string ValidityType { get; set; }
        public string ValidityOption { get; set; }
        /// <summary>
        /// The bool? flags can be null, which differs from false: IsUsed == false is false when
        /// IsUsed is null.
        /// </summary>
        public bool? IsOneTimeUse { get; set; }
        public bool? IsUsed { get; set; }
        public long? GolferID { get; set; }
        public long? OrderID { get; set; }
        public bool? IsDeleted { get; set; }
        public string Status { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class GF_Order
    {
        /// <summary>
        /// All three foreign keys are nullable, so an order may lack a golfer, course or promo
        /// code, and the matching navigation is then null.
        /// </summary>
        public long ID { get; set; }
        public long? GolferID { get; set; }
        public long? CourseID { get; set; }
        public long? PromoCodeId { get; set; }
        public DateTime? OrderDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string OrderType { get; set; }
        public string PaymentType { get; set; }
        public string MemberShipID { get; set; }
        public string BT_TransId { get; set; }
        /// <summary>
        /// Amounts are decimal?, so an unset one is null, not 0, and adding a null decimal? in C#
        /// gives null.
        /// </summary>
        public decimal? TaxAmount { get; set; }
        public decimal? GolferPlatformFee { get; set; }
        public decimal? DiscountAmt { get; set; }
        public decimal? GrandTotal { get; set; }
        public bool? IsAccepted { get; set; }
        public bool? IsReady { get; set; }
        public bool? IsPickup { get; set; }
        public bool? IsDelivered { get; set; }
        public long? CartieId { get; set; }
        public long? KitchenId { get; set; }
        public long? ProShopID { get; set; }
        [ForeignKey("GolferID"), ScriptIgnore]
        public virtual GF_Golfer GF_Golfer { get; set; }
        [ForeignKey("CourseID"), ScriptIgnore]
        public virtual GF_CourseInfo GF_CourseInfo { get; set; }
        [ForeignKey("PromoCodeId"), ScriptIgnore]
        public virtual GF_PromoCode GF_PromoCode { get; set; }
        /// <summary>
        /// The details collection is lazy and hidden from JSON; each detail in turn hides its menu
        /// item and options.
        /// </summary>
        [ScriptIgnore]
        public virtual ICollection<GF_OrderDetails> GF_OrderDetails { get; set; }
    }

    public partial class GF_OrderDetails
    {
        public long ID { get; set; }
        public long OrderID { get; set; }
        public long MenuItemID { get; set; }
        public decimal? UnitPrice { get; set; }
        public int? Quantity { get; set; }
        [ForeignKey("MenuItemID"), ScriptIgnore]
        public virtual GF_MenuItems GF_MenuItems { get; set; }
        [ScriptIgnore]
        public virtual ICollection<GF_OrderMenuOptionDetail> GF_OrderMenuOptionDetail { get; set; }
    }

    public partial class GF_OrderMenuOptionDetail
    {
        public long ID { get; set; }
        public long OrderDetailID { get; set; }
        public string MenuOptionName { get; set; }
    }

    public partial class GF_OrderRefund
    {
        /// <summary>
        /// A refund recorded against an order; its order navigation is hidden from JSON.
        /// </summary>
        public long ID { get; set; }
        public long OrderId { get; set; }
        public string RefundType { get; set; }
        public decimal? RefundAmount { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        [ForeignKey("OrderId"), ScriptIgnore]
        public virtual GF_Order GF_Order { get; set; }
    }

    public partial class GF_RefundRequest
    {
        public long ID { get; set; }
        public long OrderId { get; set; }
        public decimal? CourseFeeAmt { get; set; }
        public decimal? MemberFeeAmt { get; set; }
        public decimal? DiscountAmt { get; set; }
        public DateTime? RespondDate { get; set; }
        /// <summary>
        /// Unlike GF_OrderRefund, this navigation has no [ScriptIgnore], so serialising a refund
        /// request writes its order too; AdmResp.lstRefunds sends copies in which the order is a
        /// plain row.
        /// </summary>
        [ForeignKey("OrderId")]
        public virtual GF_Order GF_Order { get; set; }
    }
    #endregion
}
