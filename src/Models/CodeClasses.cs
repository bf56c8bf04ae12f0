/*
 * Holds the short codes stored in status, type and reference columns, and turns them into display
 * text. Each code class pairs constants with a list of CodeName entries, and CodeName.FullName
 * looks a code up in such a list. The same letter means different things in different classes: "A"
 * is Active, Amount or Amount Wise, so a code reads correctly only with its column's class.
 * ConfigClass and Params supply runtime settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Fenvoria.Models
{
    /// <summary>
    /// A code stored in the database (Tag) with the text shown for it (Name).
    /// </summary>
    public class CodeName
    {
        public string Tag { get; set; }
        public string Name { get; set; }

        public CodeName(string tag, string name)
        {
            Tag = tag;
            Name = name;
        }

        internal static string FullName(IEnumerable<CodeName> list, string tag)
        {
            // Matches Tag exactly and case-sensitively and returns the first hit's Name; no match
            // gives "", so "p" against the DiscountType list gives "" while "P" gives
            // "Percentage".
            var item = list.FirstOrDefault(x => x.Tag == tag);
            return item == null ? "" : item.Name;
        }
    }

    public static class StatusType
    {
        /// <summary>
        /// GF_AdminUsers.Active and GF_Roles.Active read "A" as true and write "I" for false.
        /// </summary>
        public const string Active = "A";
        public const string InActive = "I";
        public const string Delete = "D";
    }

    public static class UserType
    {
        public const string SuperAdmin = "SA";
        public const string CourseAdmin = "CA";
        public const string Cartie = "CR";
        public const string Kitchen = "K";
        public const string Ranger = "R";
        public const string Proshop = "PS";

        /// <summary>
        /// Builds a new list on each call, so a caller may change it freely; SuperAdmin is not in
        /// it.
        /// </summary>
        public static List<CodeName> GetSystemUsers()
        {
            return new List<CodeName>
            {
                new CodeName(CourseAdmin, "Course Admin"),
                new CodeName(Cartie, "Cartie"),
                new CodeName(Kitchen, "Kitchen"),
                new CodeName(Ranger, "Ranger"),
                new CodeName(Proshop, "Pro Shop")
            };
        }

        public static string GetFullUserType(string tag)
        {
            // SuperAdmin is checked first because the list lacks it: "SA" gives "Super Admin", "K"
            // gives "Kitchen", and an unknown code gives "".
            return tag == SuperAdmin ? "Super Admin" : CodeName.FullName(GetSystemUsers(), tag);
        }
    }

    /// <summary>
    /// Module names as stored in GF_Modules.Name.
    /// </summary>
    public static class ModuleValues
    {
        /// <summary>
        /// AccessModule takes one of these names; a name the rights lookup does not find denies
        /// every right to users who are not course admins.
        /// </summary>
        public const string AllRights = "All Rights";
        public const string Role = "Role";
        public const string User = "User";
        public const string Course = "Course";
        public const string ManageSettings = "Manage Settings";
        public const string ActiveOrders = "Active Orders";
        public const string PromoCode = "Promo Code";
        public const string ManageFoodItems = "Manage Food Items";
        public const string GopherView = "Gopher View";
        public const string CourseBuilder = "Course Builder";
        public const string Smtp = "SMTP";
        public const string MessageCenter = "Message Center";
    }

    public static class DiscountType
    {
        public const string Amount = "A";
        public const string Percentage = "P";

        public static List<CodeName> GetDiscountType()
        {
            return new List<CodeName> { new CodeName(Amount, "Amount"), new CodeName(Percentage, "Percentage") };
        }
    }

    public static class PromoCodeType
    {
        public const string AmountWise = "A";
        public const string CategoryWise = "C";
        public const string ItemWise = "I";

        public static string GetFullPromoType(string tag)
        {
            return CodeName.FullName(new[] { new CodeName(AmountWise, "Amount Wise"), new CodeName(CategoryWise, "Category Wise"), new CodeName(ItemWise, "Item Wise") }, tag);
        }
    }

    public static class PartershipStatus
    {
        public const string Partner = "P";
        public const string NonPartner = "N";

        public static List<CodeName> GetPartnerShipStatus()
        {
            return new List<CodeName> { new CodeName(Partner, "Partner"), new CodeName(NonPartner, "Non Partner") };
        }
    }

    public static class DragItemType
    {
        public static string GetFullDragItemType(string tag)
        {
            // These codes have no constants; "K" here is the same letter as UserType.Kitchen.
            return CodeName.FullName(new[] { new CodeName("T", "Tee"), new CodeName("F", "Flag"), new CodeName("C", "Clubhouse"), new CodeName("K", "Kitchen") }, tag);
        }
    }

    public static class ApproveStatusType
    {
        public static List<CodeName> GetStatusTypeList()
        {
            return new List<CodeName> { new CodeName("P", "Pending"), new CodeName("A", "Approved"), new CodeName("R", "Rejected") };
        }
    }

    public static class CoordinateType
    {
        public const string LoadOriginal = "O";
    }

    public static class OrderType
    {
        public const string Delivery = "D";
        public const string Pickup = "P";

        public static string GetFullOrderType(string tag)
        {
            return CodeName.FullName(new[] { new CodeName(Delivery, "Delivery"), new CodeName(Pickup, "Pickup") }, tag);
        }
    }

    public static class FoodCategoryType
    {
        public const string Kitchen = "Kitchen";
        public const string Proshop = "Proshop";
    }

    public enum LoginType
    {
        CourseAdmin
    }

    public static class GolferApiName
    {
        public const string MsgGolfers = "MsgGolfers/";
    }

    public static class ConfigClass
    {
        /// <summary>Base URL of the golfer API service (setting GolferApiService; the environment variable GOLFER_API_SERVICE overrides it).</summary>
        public static string GolferApiService
        {
            // The environment variable takes precedence; with neither it nor the setting present,
            // the result is null.
            get { return Environment.GetEnvironmentVariable("GOLFER_API_SERVICE") ?? ConfigurationManager.AppSettings["GolferApiService"]; }
        }

        public static int MessageListingPageSize
        {
            // Read from configuration on every access, not cached; a missing key gives 10, and
            // text that is not a whole number makes Convert.ToInt32 throw a FormatException.
            get { return Convert.ToInt32(ConfigurationManager.AppSettings["MessageListingPageSize"] ?? "10"); }
        }
    }

    public static class Params
    {
        /// <summary>SMTP time-out in milliseconds.</summary>
        public const int TimeOut = 10000;
    }
}
