/*
 * An Entity Framework 6 context with one DbSet per entity class; queries and saves across these
 * classes go through an instance of it. Table names come from the entity class names as written,
 * because pluralizing is switched off. DbSet property names only name the query entry points and
 * do not name tables. Because Global.asax sets the initializer to null, the database must already
 * match these classes.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace TapsDataAccess.Model
{
    /// <summary>The Entity Framework context of the Taps database (connection string "TapsEntities").</summary>
    public partial class TapsEntities : DbContext
    {
        /// <summary>
        /// With the "name=" form, EF looks only in the configuration file for a connection string
        /// of that name and throws if it is missing, instead of treating the text as a database
        /// name. An instance tracks loaded entities until it is disposed and is not thread-safe.
        /// </summary>
        public TapsEntities()
            : base("name=TapsEntities")
        {
        }

        /// <summary>
        /// EF calls this once per app domain when it first builds the model for this context type,
        /// and the built model is cached, so changes here take effect only after a restart.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With this convention removed, class tblOrder maps to a table named tblOrder rather
            // than tblOrders, and the same holds for every class here.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }

        /// <summary>
        /// The sets are virtual, so a subclass can replace them. The aspnet_ sets share their class
        /// names, and membership links to users one to one through UserId.
        /// </summary>
        public virtual DbSet<aspnet_Membership> aspnet_Membership { get; set; }
        public virtual DbSet<aspnet_Roles> aspnet_Roles { get; set; }
        public virtual DbSet<aspnet_Users> aspnet_Users { get; set; }
        public virtual DbSet<tblAuthorizedCompany> tblAuthorizedCompanies { get; set; }
        public virtual DbSet<tblBanner> tblBanners { get; set; }
        public virtual DbSet<tblBannerMetaMgmt> tblBannerMetaMgmts { get; set; }
        public virtual DbSet<tblBannerMgmt> tblBannerMgmts { get; set; }
        public virtual DbSet<tblBlacklistedVehicle> tblBlacklistedVehicles { get; set; }
        public virtual DbSet<tblCategoryMgmt> tblCategoryMgmts { get; set; }
        public virtual DbSet<tblComponentCategoryMgmt> tblComponentCategoryMgmts { get; set; }
        public virtual DbSet<tblCountryMgmt> tblCountryMgmts { get; set; }
        public virtual DbSet<tblCountryStateMgmt> tblCountryStateMgmts { get; set; }
        public virtual DbSet<tblDeliveryAddress> tblDeliveryAddresses { get; set; }
        public virtual DbSet<tblEngine> tblEngines { get; set; }
        public virtual DbSet<tblFaqHelp> tblFaqHelps { get; set; }
        public virtual DbSet<tblGoogleMapAddress> tblGoogleMapAddresses { get; set; }
        public virtual DbSet<tblMakeMgmt> tblMakeMgmts { get; set; }
        public virtual DbSet<tblMediaMgmt> tblMediaMgmts { get; set; }
        public virtual DbSet<tblMenuMetaMgmt> tblMenuMetaMgmts { get; set; }
        public virtual DbSet<tblMenuMgmt> tblMenuMgmts { get; set; }
        public virtual DbSet<tblMenuStructure> tblMenuStructures { get; set; }
        public virtual DbSet<tblModelMgmt> tblModelMgmts { get; set; }
        public virtual DbSet<tblModelTrimEngineTransmission> tblModelTrimEngineTransmissions { get; set; }
        public virtual DbSet<tblModelTrimEngineTransmissionYear> tblModelTrimEngineTransmissionYears { get; set; }
        public virtual DbSet<tblModelTrimMgmt> tblModelTrimMgmts { get; set; }
        public virtual DbSet<tblOrder> tblOrders { get; set; }
        public virtual DbSet<tblOrderItem> tblOrderItems { get; set; }
        /// <summary>
        /// The set is named tblOrderStatus, but the class, and so the table, is tblOrderStatu.
        /// </summary>
        public virtual DbSet<tblOrderStatu> tblOrderStatus { get; set; }
        public virtual DbSet<tblPageMetaMgmt> tblPageMetaMgmts { get; set; }
        public virtual DbSet<tblPageMgmt> tblPageMgmts { get; set; }
        /// <summary>
        /// A payment summary stores an OrderId, but no relation to tblOrders is mapped, so joins
        /// between the two must be written by id.
        /// </summary>
        public virtual DbSet<tblPaymentSummary> tblPaymentSummaries { get; set; }
        public virtual DbSet<tblProductImage> tblProductImages { get; set; }
        public virtual DbSet<tblProductMetaMgmt> tblProductMetaMgmts { get; set; }
        public virtual DbSet<tblProductMgmt> tblProductMgmts { get; set; }
        public virtual DbSet<tblProductVehicle> tblProductVehicles { get; set; }
        public virtual DbSet<tblRecommendedComponent> tblRecommendedComponents { get; set; }
        public virtual DbSet<tblRecommendedVehicle> tblRecommendedVehicles { get; set; }
        public virtual DbSet<tblRegisteredUser> tblRegisteredUsers { get; set; }
        public virtual DbSet<tblShoppingCart> tblShoppingCarts { get; set; }
        public virtual DbSet<tblStateCityMgmt> tblStateCityMgmts { get; set; }
        public virtual DbSet<tblTransmission> tblTransmissions { get; set; }
        public virtual DbSet<tblTrimMgmt> tblTrimMgmts { get; set; }
        public virtual DbSet<tblUpdation> tblUpdations { get; set; }
        public virtual DbSet<tblUserReview> tblUserReviews { get; set; }
        public virtual DbSet<tblVendor> tblVendors { get; set; }
        public virtual DbSet<tblVendorApplication> tblVendorApplications { get; set; }
        public virtual DbSet<tblVendor_SellerApplication> tblVendor_SellerApplication { get; set; }
        public virtual DbSet<tblWishList> tblWishLists { get; set; }
        public virtual DbSet<tblWishListOffer> tblWishListOffers { get; set; }
        public virtual DbSet<tblWorkshopMgmt> tblWorkshopMgmts { get; set; }
        public virtual DbSet<tblYearMgmt> tblYearMgmts { get; set; }
    }
}
