/*
 * Provides the Entity Framework 6 context for the back office's SQLite database, with one DbSet
 * per table. The DbConfigurationType attribute makes EF load FenvoriaDbConfiguration before the
 * context is first used. That configuration registers the SQLite ADO.NET factory, the EF6 provider
 * factory and its provider services, and also acts as the resolver that maps a connection to its
 * factory. The context reads its connection string by name, never builds or migrates the schema
 * itself, and in OnModelCreating keeps table names equal to the class names and declares three
 * one-to-many relations.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Fenvoria.Models
{
    /// <summary>
    /// The database of the back office (SQLite, schema in App_Data/Fenvoria.sql).
    /// </summary>
    [DbConfigurationType(typeof(FenvoriaDbConfiguration))]
    public partial class FenvoriaEntities : DbContext
    {
        static FenvoriaEntities()
        {
            // Passing null switches off database initialization for this context type, so EF never
            // creates or alters the schema and the database must already match the model; the
            // static constructor runs once, before the first instance.
            Database.SetInitializer<FenvoriaEntities>(null);
        }

        /// <summary>
        /// The "name=" form requires a connection string with this name in the application's
        /// config; EF does not fall back to treating the text as a database name.
        /// </summary>
        public FenvoriaEntities() : base("name=FenvoriaEntities") { }

        /// <summary>
        /// Each set maps to the table named exactly like its class, because pluralization is
        /// removed in OnModelCreating.
        /// </summary>
        public virtual DbSet<GF_AdminUsers> GF_AdminUsers { get; set; }
        public virtual DbSet<GF_Roles> GF_Roles { get; set; }
        public virtual DbSet<GF_Modules> GF_Modules { get; set; }
        public virtual DbSet<GF_Modules_Group> GF_Modules_Group { get; set; }
        public virtual DbSet<GF_RoleModules> GF_RoleModules { get; set; }
        public virtual DbSet<GF_Settings> GF_Settings { get; set; }
        public virtual DbSet<GF_CourseInfo> GF_CourseInfo { get; set; }
        public virtual DbSet<GF_CourseBuilder> GF_CourseBuilder { get; set; }
        public virtual DbSet<GF_CourseBuilderHolesDetail> GF_CourseBuilderHolesDetail { get; set; }
        public virtual DbSet<GF_CourseBuilderRecDates> GF_CourseBuilderRecDates { get; set; }
        public virtual DbSet<GF_CourseBuilderExtraPackageInfo> GF_CourseBuilderExtraPackageInfo { get; set; }
        public virtual DbSet<GF_PartTime_MemberClosePolicy> GF_PartTime_MemberClosePolicy { get; set; }
        public virtual DbSet<GF_SMTPSettings> GF_SMTPSettings { get; set; }
        public virtual DbSet<GF_Golfer> GF_Golfer { get; set; }
        public virtual DbSet<GF_GolferHoleTime> GF_GolferHoleTime { get; set; }
        public virtual DbSet<GF_Messages> GF_Messages { get; set; }
        public virtual DbSet<ClassHistory> ClassHistory { get; set; }
        public virtual DbSet<GF_Category> GF_Category { get; set; }
        public virtual DbSet<GF_SubCategory> GF_SubCategory { get; set; }
        public virtual DbSet<GF_MenuItems> GF_MenuItems { get; set; }
        public virtual DbSet<GF_MenuItemOption> GF_MenuItemOption { get; set; }
        public virtual DbSet<GF_CourseFoodItem> GF_CourseFoodItem { get; set; }
        public virtual DbSet<GF_CourseFoodItemDetail> GF_CourseFoodItemDetail { get; set; }
        public virtual DbSet<GF_CourseFoodItemOption> GF_CourseFoodItemOption { get; set; }
        public virtual DbSet<GF_PromoCode> GF_PromoCode { get; set; }
        public virtual DbSet<GF_Order> GF_Order { get; set; }
        public virtual DbSet<GF_OrderDetails> GF_OrderDetails { get; set; }
        public virtual DbSet<GF_OrderMenuOptionDetail> GF_OrderMenuOptionDetail { get; set; }
        public virtual DbSet<GF_OrderRefund> GF_OrderRefund { get; set; }
        public virtual DbSet<GF_RefundRequest> GF_RefundRequest { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this removal EF would look for pluralized table names, which the existing
            // schema does not use.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Each order detail requires an order through its OrderID column; WithRequired()
            // without an argument means the detail class has no navigation back to its order.
            modelBuilder.Entity<GF_Order>().HasMany(x => x.GF_OrderDetails).WithRequired().HasForeignKey(x => x.OrderID);
            // The same pattern links menu-option details to their order detail through
            // OrderDetailID.
            modelBuilder.Entity<GF_OrderDetails>().HasMany(x => x.GF_OrderMenuOptionDetail).WithRequired().HasForeignKey(x => x.OrderDetailID);
            // And links menu item options to their menu item through MenuItemID, which the food
            // item pages load through GF_MenuItemOption.
            modelBuilder.Entity<GF_MenuItems>().HasMany(x => x.GF_MenuItemOption).WithRequired().HasForeignKey(x => x.MenuItemID);
        }
    }

    /// <summary>
    /// Code-based configuration of SQLite's EF6 provider: its connection reports no provider
    /// factory, so this configuration also resolves the factory of a connection.
    /// </summary>
    public class FenvoriaDbConfiguration : DbConfiguration, IDbProviderFactoryResolver
    {
        public FenvoriaDbConfiguration()
        {
            // Both invariant names are registered so that connection strings naming either the
            // plain ADO.NET provider or the EF6 provider can be resolved.
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // The EF provider services come from the EF6 factory's GetService, but are registered
            // under the plain "System.Data.SQLite" name that EF uses to look them up.
            SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
            // This instance registers itself as the resolver, so EF calls ResolveProviderFactory
            // below whenever it needs a connection's factory.
            SetProviderFactoryResolver(this);
        }

        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            // A SQLite connection maps to the ADO.NET factory; every other connection, such as the
            // EntityConnection that wraps it, gets EntityProviderFactory.
            if (connection is SQLiteConnection)
                return SQLiteFactory.Instance;
            return EntityProviderFactory.Instance;
        }
    }
}
