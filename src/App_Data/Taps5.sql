-- The Taps database: every table of the data layer and the controllers' SQL, and the reference rows that jobs read.
-- start.sh creates App_Data/Taps5.db from this script when the file is missing.
-- Text columns compare and sort without regard to case, as under SQL Server's default collation.

CREATE TABLE aspnet_Applications (
    ApplicationId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredApplicationName nvarchar(256) COLLATE NOCASE NOT NULL UNIQUE
);

CREATE TABLE aspnet_Users (
    UserId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    UserName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredUserName nvarchar(256) COLLATE NOCASE NOT NULL,
    IsAnonymous bit NOT NULL DEFAULT 0,
    LastActivityDate datetime NOT NULL,
    UNIQUE (ApplicationId, LoweredUserName),
    FOREIGN KEY (ApplicationId) REFERENCES aspnet_Applications(ApplicationId)
);

CREATE TABLE aspnet_Membership (
    UserId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    Password nvarchar(128) COLLATE NOCASE NOT NULL,
    PasswordFormat INTEGER NOT NULL DEFAULT 1,
    PasswordSalt nvarchar(128) COLLATE NOCASE NOT NULL,
    Email nvarchar(256) COLLATE NOCASE,
    LoweredEmail nvarchar(256) COLLATE NOCASE,
    PasswordQuestion nvarchar(256) COLLATE NOCASE,
    IsApproved bit NOT NULL,
    IsLockedOut bit NOT NULL DEFAULT 0,
    CreateDate datetime NOT NULL,
    LastLoginDate datetime NOT NULL,
    LastPasswordChangedDate datetime NOT NULL,
    Comment TEXT COLLATE NOCASE,
    FOREIGN KEY (UserId) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (ApplicationId) REFERENCES aspnet_Applications(ApplicationId)
);

CREATE TABLE aspnet_Roles (
    RoleId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    RoleName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredRoleName nvarchar(256) COLLATE NOCASE NOT NULL,
    Description nvarchar(256) COLLATE NOCASE,
    UNIQUE (ApplicationId, LoweredRoleName),
    FOREIGN KEY (ApplicationId) REFERENCES aspnet_Applications(ApplicationId)
);

CREATE TABLE aspnet_UsersInRoles (
    UserId uniqueidentifier NOT NULL,
    RoleId uniqueidentifier NOT NULL,
    PRIMARY KEY (UserId, RoleId),
    FOREIGN KEY (UserId) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (RoleId) REFERENCES aspnet_Roles(RoleId)
);

CREATE TABLE tblCategoryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100) COLLATE NOCASE
);
CREATE TABLE tblComponentCategoryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idParent INTEGER,
    idCategory INTEGER NOT NULL,
    Name nvarchar(200) COLLATE NOCASE,
    Seq INTEGER,
    FOREIGN KEY (idCategory) REFERENCES tblCategoryMgmt(id)
);
CREATE TABLE tblUpdation (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    TableName nvarchar(100) COLLATE NOCASE,
    UpdatedDateTime datetime
);
CREATE TABLE tblYearMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Year nvarchar(10) COLLATE NOCASE
);
-- Years 1990 to 2025; the vehicle importers link to year id 31 (2020).
WITH RECURSIVE y(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM y WHERE n < 36) INSERT INTO tblYearMgmt (id, Year) SELECT n, 1989 + n FROM y;
CREATE TABLE tblMakeMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Make nvarchar(100) COLLATE NOCASE,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime
);
CREATE TABLE tblModelMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMake INTEGER NOT NULL,
    Name nvarchar(100) COLLATE NOCASE,
    Seq INTEGER,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime,
    FOREIGN KEY (idMake) REFERENCES tblMakeMgmt(id)
);
CREATE TABLE tblTrimMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Trim nvarchar(100) COLLATE NOCASE,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime,
    ModifiedBy nvarchar(256) COLLATE NOCASE,
    ModifiedDate datetime
);
CREATE TABLE tblEngine (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100) COLLATE NOCASE,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime,
    ModifiedBy nvarchar(256) COLLATE NOCASE,
    ModifiedDate datetime
);
CREATE TABLE tblTransmission (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100) COLLATE NOCASE,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime
);
CREATE TABLE tblModelTrimMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idModel INTEGER NOT NULL,
    idTrim INTEGER NOT NULL,
    FOREIGN KEY (idModel) REFERENCES tblModelMgmt(id),
    FOREIGN KEY (idTrim) REFERENCES tblTrimMgmt(id)
);
CREATE TABLE tblModelTrimEngineTransmission (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idModel INTEGER NOT NULL,
    idTrim INTEGER NOT NULL,
    idEngine INTEGER NOT NULL,
    idTransmission INTEGER NOT NULL,
    FOREIGN KEY (idModel) REFERENCES tblModelMgmt(id),
    FOREIGN KEY (idTrim) REFERENCES tblTrimMgmt(id),
    FOREIGN KEY (idEngine) REFERENCES tblEngine(id),
    FOREIGN KEY (idTransmission) REFERENCES tblTransmission(id)
);
CREATE TABLE tblModelTrimEngineTransmissionYear (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idModel INTEGER NOT NULL,
    idTrim INTEGER NOT NULL,
    idEngine INTEGER NOT NULL,
    idTransmission INTEGER NOT NULL,
    idYear INTEGER NOT NULL,
    idModelTrimTransmission INTEGER,
    FOREIGN KEY (idModel) REFERENCES tblModelMgmt(id),
    FOREIGN KEY (idTrim) REFERENCES tblTrimMgmt(id),
    FOREIGN KEY (idEngine) REFERENCES tblEngine(id),
    FOREIGN KEY (idTransmission) REFERENCES tblTransmission(id),
    FOREIGN KEY (idYear) REFERENCES tblYearMgmt(id),
    FOREIGN KEY (idModelTrimTransmission) REFERENCES tblModelTrimEngineTransmission(id)
);
-- One vehicle of the catalogue for the vendor portal: a make, its model, trim, engine and transmission, and
-- its year 2020 (year id 31), the year row linked to its model-trim-engine-transmission.
INSERT INTO tblMakeMgmt (id, Make) VALUES (1, 'Proton');
INSERT INTO tblModelMgmt (id, idMake, Name, Seq) VALUES (1, 1, 'Saga', 1);
INSERT INTO tblTrimMgmt (id, Trim) VALUES (1, 'Standard');
INSERT INTO tblEngine (id, Name) VALUES (1, '1.3L');
INSERT INTO tblTransmission (id, Name) VALUES (1, 'Manual');
INSERT INTO tblModelTrimEngineTransmission (id, idModel, idTrim, idEngine, idTransmission) VALUES (1, 1, 1, 1, 1);
INSERT INTO tblModelTrimEngineTransmissionYear (id, idModel, idTrim, idEngine, idTransmission, idYear, idModelTrimTransmission) VALUES (1, 1, 1, 1, 1, 31, 1);
CREATE TABLE tblMediaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FileName nvarchar(260) COLLATE NOCASE,
    Name nvarchar(260) COLLATE NOCASE,
    Author nvarchar(256) COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    Caption nvarchar(500) COLLATE NOCASE,
    AltText INTEGER
);
CREATE TABLE tblProductMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idComponent INTEGER NOT NULL,
    idVendor INTEGER,
    Name nvarchar(500) COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    ImageUrl nvarchar(500) COLLATE NOCASE,
    SKU nvarchar(100) COLLATE NOCASE,
    SKUImageUrl nvarchar(500) COLLATE NOCASE,
    RegularPrice decimal(18,2) NOT NULL,
    SalePrice decimal(18,2) NOT NULL,
    MaxPrice decimal(18,2),
    MinPrice decimal(18,2),
    AvgPrice decimal(18,2),
    MovingAvgPrice decimal(18,2),
    DeliveryPrice decimal(18,2),
    SalePriceDateFrom datetime,
    SalePriceDateTo datetime,
    ManageStock bit,
    StockQty INTEGER,
    StockStatus INTEGER,
    Warranty INTEGER,
    Condition nvarchar(50) COLLATE NOCASE,
    AllowBackOrder bit,
    SoldIndividually bit,
    Weight decimal(18,2),
    VolumeL decimal(18,2),
    VolumeW decimal(18,2),
    VolumeH decimal(18,2),
    IsPosted bit,
    IsDeleted bit DEFAULT 0,
    CreatedBy nvarchar(256) COLLATE NOCASE,
    CreatedDate datetime,
    ModifiedBy nvarchar(256) COLLATE NOCASE,
    ModifiedDate datetime,
    FOREIGN KEY (idComponent) REFERENCES tblComponentCategoryMgmt(id),
    FOREIGN KEY (idVendor) REFERENCES tblVendor(id)
);
CREATE TABLE tblProductVehicle (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER,
    idMake INTEGER,
    idMakeModel INTEGER,
    idModelTrimTransmission INTEGER,
    idModelYear INTEGER,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idMake) REFERENCES tblMakeMgmt(id),
    FOREIGN KEY (idMakeModel) REFERENCES tblModelMgmt(id),
    FOREIGN KEY (idModelTrimTransmission) REFERENCES tblModelTrimEngineTransmission(id),
    FOREIGN KEY (idModelYear) REFERENCES tblYearMgmt(id)
);
CREATE TABLE tblProductImage (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER NOT NULL,
    idMedia INTEGER NOT NULL,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idMedia) REFERENCES tblMediaMgmt(id)
);
CREATE TABLE tblProductMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER NOT NULL,
    MetaKey nvarchar(200) COLLATE NOCASE,
    MetaValue TEXT COLLATE NOCASE,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id)
);
CREATE TABLE tblUserReview (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER NOT NULL,
    idUser uniqueidentifier NOT NULL,
    Review TEXT COLLATE NOCASE,
    Rate nvarchar(10) COLLATE NOCASE,
    CreatedDate datetime,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblRecommendedVehicle (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idVendor INTEGER NOT NULL,
    Make nvarchar(100) COLLATE NOCASE,
    Model nvarchar(100) COLLATE NOCASE,
    Trim nvarchar(100) COLLATE NOCASE,
    FromYear nvarchar(10) COLLATE NOCASE,
    ToYear nvarchar(10) COLLATE NOCASE,
    Remark TEXT COLLATE NOCASE,
    Flag bit NOT NULL DEFAULT 0,
    FOREIGN KEY (idVendor) REFERENCES tblVendor(id)
);
CREATE TABLE tblRecommendedComponent (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idVendor INTEGER NOT NULL,
    ComponentName nvarchar(200) COLLATE NOCASE,
    Remark TEXT COLLATE NOCASE,
    Flag bit NOT NULL DEFAULT 0,
    FOREIGN KEY (idVendor) REFERENCES tblVendor(id)
);
INSERT INTO tblCategoryMgmt (id, Name) VALUES
    (1, 'Body Group'),
    (2, 'Electrical Group'),
    (3, 'Engine, Fuel Group'),
    (4, 'Power Train, Chassis Group');
INSERT INTO tblComponentCategoryMgmt (idCategory, Name, Seq) VALUES
    (1, 'Bumper', 1),
    (1, 'Door Mirror', 2),
    (1, 'Bonnet', 3),
    (2, 'Alternator', 1),
    (2, 'Starter Motor', 2),
    (2, 'Head Lamp', 3),
    (3, 'Fuel Pump', 1),
    (3, 'Radiator', 2),
    (3, 'Engine Mounting', 3),
    (4, 'Gearbox', 1),
    (4, 'Drive Shaft', 2),
    (4, 'Shock Absorber', 3);
INSERT INTO tblUpdation (TableName, UpdatedDateTime) VALUES ('tblComponentCategoryMgmt', '2024-01-01 00:00:00');

CREATE TABLE tblCountryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Country nvarchar(100) COLLATE NOCASE
);
CREATE TABLE tblCountryStateMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idCountry INTEGER NOT NULL,
    Name nvarchar(100) COLLATE NOCASE,
    ShortName nvarchar(50) COLLATE NOCASE,
    Seq INTEGER,
    FOREIGN KEY (idCountry) REFERENCES tblCountryMgmt(id)
);
CREATE TABLE tblStateCityMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idState INTEGER NOT NULL,
    Name nvarchar(100) COLLATE NOCASE,
    ShortName nvarchar(50) COLLATE NOCASE,
    Seq INTEGER,
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id)
);
CREATE TABLE tblWorkshopMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(200) COLLATE NOCASE,
    PersonInCharge nvarchar(200) COLLATE NOCASE,
    Address nvarchar(500) COLLATE NOCASE,
    CompanyNumber nvarchar(100) COLLATE NOCASE,
    ContactNumber nvarchar(50) COLLATE NOCASE,
    Email nvarchar(200) COLLATE NOCASE,
    ImageUrl nvarchar(500) COLLATE NOCASE,
    idCountry INTEGER,
    idState INTEGER,
    idCity INTEGER,
    Verified bit,
    FOREIGN KEY (idCountry) REFERENCES tblCountryMgmt(id),
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id),
    FOREIGN KEY (idCity) REFERENCES tblStateCityMgmt(id)
);
CREATE TABLE tblGoogleMapAddress (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idAuthorizeWorkshop INTEGER NOT NULL,
    Latitude float,
    Longitude float,
    Address nvarchar(500) COLLATE NOCASE,
    Title nvarchar(200) COLLATE NOCASE,
    FOREIGN KEY (idAuthorizeWorkshop) REFERENCES tblWorkshopMgmt(id)
);
CREATE TABLE tblDeliveryAddress (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    Name nvarchar(200) COLLATE NOCASE,
    ContactNo nvarchar(50) COLLATE NOCASE,
    idState INTEGER NOT NULL,
    idCity INTEGER NOT NULL,
    Address nvarchar(500) COLLATE NOCASE,
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id),
    FOREIGN KEY (idCity) REFERENCES tblStateCityMgmt(id)
);
CREATE TABLE tblPageMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title nvarchar(200) COLLATE NOCASE,
    Parent INTEGER,
    Description TEXT COLLATE NOCASE,
    PageType nvarchar(50) COLLATE NOCASE,
    pageImageUrl nvarchar(500) COLLATE NOCASE,
    Slug nvarchar(200) COLLATE NOCASE
);
CREATE TABLE tblPageMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idPage INTEGER NOT NULL,
    MetaKey nvarchar(200) COLLATE NOCASE,
    MetaValue TEXT COLLATE NOCASE,
    FOREIGN KEY (idPage) REFERENCES tblPageMgmt(id)
);
CREATE TABLE tblMenuMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MenuLabel nvarchar(200) COLLATE NOCASE
);
CREATE TABLE tblMenuStructure (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMenu INTEGER NOT NULL,
    idPage INTEGER NOT NULL,
    idParent INTEGER,
    Depth INTEGER NOT NULL,
    LeftNumber INTEGER,
    RightNumber INTEGER,
    NavigationLabel nvarchar(200) COLLATE NOCASE,
    TitleAttribute nvarchar(200) COLLATE NOCASE,
    FOREIGN KEY (idMenu) REFERENCES tblMenuMgmt(id),
    FOREIGN KEY (idPage) REFERENCES tblPageMgmt(id)
);
CREATE TABLE tblMenuMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMenu INTEGER NOT NULL,
    MetaKey nvarchar(200) COLLATE NOCASE,
    MetaValue TEXT COLLATE NOCASE,
    FOREIGN KEY (idMenu) REFERENCES tblMenuMgmt(id)
);
CREATE TABLE tblBanner (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(200) COLLATE NOCASE
);
INSERT INTO tblBanner (id, Name) VALUES (1, 'Home Slider'), (2, 'Home Side Banner');

CREATE TABLE tblBannerMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    BannerId INTEGER NOT NULL,
    ImageUrl nvarchar(500) COLLATE NOCASE,
    alt nvarchar(200) COLLATE NOCASE,
    UrlLink nvarchar(500) COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    FOREIGN KEY (BannerId) REFERENCES tblBanner(id)
);
CREATE TABLE tblBannerMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idBanner INTEGER NOT NULL,
    MetaKey nvarchar(200) COLLATE NOCASE,
    MetaValue TEXT COLLATE NOCASE,
    FOREIGN KEY (idBanner) REFERENCES tblBannerMgmt(id)
);
CREATE TABLE tblFaqHelp (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Type nvarchar(200) COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    Seq INTEGER
);
CREATE TABLE tblBlacklistedVehicle (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    EngineNo nvarchar(100) COLLATE NOCASE,
    RegistrationNo nvarchar(50) COLLATE NOCASE,
    ChassisNo nvarchar(100) COLLATE NOCASE,
    DateofLoss datetime,
    Remarks nvarchar(500) COLLATE NOCASE
);
CREATE TABLE tblAuthorizedCompany (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200) COLLATE NOCASE
);
INSERT INTO tblCountryMgmt (id, Country) VALUES (10, 'Malaysia');
INSERT INTO tblCountryStateMgmt (id, idCountry, Name) VALUES (1, 10, 'Selangor'), (2, 10, 'Kuala Lumpur'), (3, 10, 'Penang'), (4, 10, 'Johor');
INSERT INTO tblStateCityMgmt (id, idState, Name) VALUES (1, 1, 'Shah Alam'), (2, 1, 'Petaling Jaya'), (3, 2, 'Kuala Lumpur'), (4, 3, 'George Town'), (5, 4, 'Johor Bahru');

CREATE TABLE tblOrderStatu (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderStatus nvarchar(100) COLLATE NOCASE
);
CREATE TABLE tblBillingAddress (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idState INTEGER,
    idCountry INTEGER,
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id),
    FOREIGN KEY (idCountry) REFERENCES tblCountryMgmt(id)
);
CREATE TABLE tblUserInformation (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier,
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblVendor (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    Password nvarchar(128) COLLATE NOCASE,
    VendorCode nvarchar(50) COLLATE NOCASE,
    CompanyName nvarchar(200) COLLATE NOCASE,
    RegistrationNo nvarchar(100) COLLATE NOCASE,
    BillingAddress1 nvarchar(200) COLLATE NOCASE,
    BillingAddress2 nvarchar(200) COLLATE NOCASE,
    BillingAddress3 nvarchar(200) COLLATE NOCASE,
    BillingAddress4 nvarchar(200) COLLATE NOCASE,
    PostCode nvarchar(20) COLLATE NOCASE,
    Phone1 nvarchar(50) COLLATE NOCASE,
    Phone2 nvarchar(50) COLLATE NOCASE,
    Fax1 nvarchar(50) COLLATE NOCASE,
    Fax2 nvarchar(50) COLLATE NOCASE,
    Area nvarchar(100) COLLATE NOCASE,
    Email nvarchar(256) COLLATE NOCASE,
    VendorWebsite nvarchar(256) COLLATE NOCASE,
    Attension nvarchar(200) COLLATE NOCASE,
    BusinessNature nvarchar(200) COLLATE NOCASE,
    Agent nvarchar(200) COLLATE NOCASE,
    Currency nvarchar(20) COLLATE NOCASE,
    BranchWarehouseLocation nvarchar(200) COLLATE NOCASE,
    BranchCode nvarchar(50) COLLATE NOCASE,
    BranchName nvarchar(200) COLLATE NOCASE,
    BranchAddress1 nvarchar(200) COLLATE NOCASE,
    BranchAddress2 nvarchar(200) COLLATE NOCASE,
    BranchAddress3 nvarchar(200) COLLATE NOCASE,
    BranchAddress4 nvarchar(200) COLLATE NOCASE,
    BranchPostCode nvarchar(20) COLLATE NOCASE,
    BranchAttension nvarchar(200) COLLATE NOCASE,
    BranchPhone1 nvarchar(50) COLLATE NOCASE,
    BranchPhone2 nvarchar(50) COLLATE NOCASE,
    BranchFax1 nvarchar(50) COLLATE NOCASE,
    BranchFax2 nvarchar(50) COLLATE NOCASE,
    BranchAgent nvarchar(200) COLLATE NOCASE,
    BranchArea nvarchar(100) COLLATE NOCASE,
    BranchEmail nvarchar(256) COLLATE NOCASE,
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
-- Vendor 4, to which both product importers give every product; its user has no password until one is reset.
INSERT INTO aspnet_Applications (ApplicationId, ApplicationName, LoweredApplicationName) VALUES (X'0A7A2D1F5B3C4E6D8F9011223344AA01', '/', '/');
-- The Admin role that the back office and role management ask for; README tells how to give it to the first user.
INSERT INTO aspnet_Roles (RoleId, ApplicationId, RoleName, LoweredRoleName, Description) VALUES (X'0A7A2D1F5B3C4E6D8F9011223344CC01', X'0A7A2D1F5B3C4E6D8F9011223344AA01', 'Admin', 'admin', 'Admin');
INSERT INTO aspnet_Users (UserId, ApplicationId, UserName, LoweredUserName, LastActivityDate) VALUES (X'0A7A2D1F5B3C4E6D8F9011223344BB04', X'0A7A2D1F5B3C4E6D8F9011223344AA01', 'importvendor', 'importvendor', '2024-01-01 00:00:00');
INSERT INTO aspnet_Membership (UserId, ApplicationId, Password, PasswordSalt, Email, LoweredEmail, IsApproved, CreateDate, LastLoginDate, LastPasswordChangedDate)
VALUES (X'0A7A2D1F5B3C4E6D8F9011223344BB04', X'0A7A2D1F5B3C4E6D8F9011223344AA01', '-', '', 'importvendor@taps5.local', 'importvendor@taps5.local', 1, '2024-01-01 00:00:00', '2024-01-01 00:00:00', '2024-01-01 00:00:00');
INSERT INTO tblVendor (id, idUser, VendorCode, CompanyName, Email) VALUES (4, X'0A7A2D1F5B3C4E6D8F9011223344BB04', 'IMPORT', 'Imported products', 'importvendor@taps5.local');
CREATE TABLE tblVendorApplication (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200) COLLATE NOCASE,
    PreferredName nvarchar(200) COLLATE NOCASE,
    HandPhoneNo nvarchar(50) COLLATE NOCASE,
    CompanyName nvarchar(200) COLLATE NOCASE,
    CompanyNumber nvarchar(100) COLLATE NOCASE,
    Address nvarchar(500) COLLATE NOCASE,
    OfficeNumber1 nvarchar(50) COLLATE NOCASE,
    OfficeNumber2 nvarchar(50) COLLATE NOCASE,
    OfficeH_PNo nvarchar(50) COLLATE NOCASE,
    FaxNo nvarchar(50) COLLATE NOCASE,
    Email nvarchar(256) COLLATE NOCASE
);
CREATE TABLE tblVendor_SellerApplication (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200) COLLATE NOCASE,
    PreferredName nvarchar(200) COLLATE NOCASE,
    HandPhoneNo nvarchar(50) COLLATE NOCASE,
    CompanyName nvarchar(200) COLLATE NOCASE,
    CompanyNumber nvarchar(100) COLLATE NOCASE,
    Address nvarchar(500) COLLATE NOCASE,
    OfficeNumber1 nvarchar(50) COLLATE NOCASE,
    OfficeNumber2 nvarchar(50) COLLATE NOCASE,
    OfficeH_PNo nvarchar(50) COLLATE NOCASE,
    FaxNo nvarchar(50) COLLATE NOCASE,
    Email nvarchar(256) COLLATE NOCASE
);
CREATE TABLE tblRegisteredUser (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    Email1 nvarchar(256) COLLATE NOCASE,
    Email2 nvarchar(256) COLLATE NOCASE,
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblOrder (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    StoreId uniqueidentifier NOT NULL,
    CustomerId uniqueidentifier NOT NULL,
    OrderStatusId INTEGER,
    PaymentStatusId INTEGER,
    PaymentMethodSystemName nvarchar(100) COLLATE NOCASE,
    BillingCustomerName nvarchar(200) COLLATE NOCASE,
    BillingAddress nvarchar(500) COLLATE NOCASE,
    BillingCity nvarchar(100) COLLATE NOCASE,
    BillingState nvarchar(100) COLLATE NOCASE,
    BillingCountry nvarchar(100) COLLATE NOCASE,
    BillingContactNo nvarchar(50) COLLATE NOCASE,
    ShippingCustomerName nvarchar(200) COLLATE NOCASE,
    ShippingAddress nvarchar(500) COLLATE NOCASE,
    ShippingCity nvarchar(100) COLLATE NOCASE,
    ShippingState nvarchar(100) COLLATE NOCASE,
    ShippingCountry nvarchar(100) COLLATE NOCASE,
    ShippingContactNo nvarchar(50) COLLATE NOCASE,
    OrderSubtotalInclTax decimal(18,2),
    OrderSubtotalExclTax decimal(18,2),
    OrderShippingInclTax decimal(18,2),
    OrderShippingExclTax decimal(18,2),
    PaymentMethodAdditionalFeeInclTax decimal(18,2),
    OrderTax decimal(18,2),
    OrderTotal decimal(18,2),
    AuthorizationTransactionCode nvarchar(200) COLLATE NOCASE,
    PurchaseOrderNumber nvarchar(100) COLLATE NOCASE,
    PaidDateUtc datetime,
    CreatedOnUtc datetime NOT NULL,
    AuthorizeWorkId INTEGER,
    AuthorizeWorkshopCommission decimal(18,2),
    ShippidState INTEGER,
    ShippidCountry INTEGER,
    BillingAddressId INTEGER,
    FOREIGN KEY (CustomerId) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (OrderStatusId) REFERENCES tblOrderStatu(id),
    FOREIGN KEY (AuthorizeWorkId) REFERENCES tblWorkshopMgmt(id),
    FOREIGN KEY (ShippidState) REFERENCES tblCountryStateMgmt(id),
    FOREIGN KEY (ShippidCountry) REFERENCES tblCountryMgmt(id),
    FOREIGN KEY (BillingAddressId) REFERENCES tblBillingAddress(id)
);
CREATE TABLE tblOrderItem (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderId INTEGER NOT NULL,
    ProductId INTEGER NOT NULL,
    Quantity INTEGER,
    UnitPriceInclTax decimal(18,2),
    PriceInclTax decimal(18,2),
    ItemWeight nvarchar(50) COLLATE NOCASE,
    idOrderStatus INTEGER,
    SerialNumber nvarchar(100) COLLATE NOCASE,
    FOREIGN KEY (OrderId) REFERENCES tblOrder(id),
    FOREIGN KEY (ProductId) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idOrderStatus) REFERENCES tblOrderStatu(id)
);
CREATE TABLE tblPaymentSummary (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MerchantId nvarchar(100) COLLATE NOCASE,
    TxnModel nvarchar(100) COLLATE NOCASE,
    RefNo nvarchar(100) COLLATE NOCASE,
    TxnAmt nvarchar(50) COLLATE NOCASE,
    TxnCur nvarchar(10) COLLATE NOCASE,
    TxnDesc nvarchar(500) COLLATE NOCASE,
    TxnId nvarchar(100) COLLATE NOCASE,
    TxnStatus nvarchar(50) COLLATE NOCASE,
    ErrDesc nvarchar(500) COLLATE NOCASE,
    Version nvarchar(50) COLLATE NOCASE,
    Signature nvarchar(500) COLLATE NOCASE,
    SettlementAmt nvarchar(50) COLLATE NOCASE,
    SettlementCur nvarchar(10) COLLATE NOCASE,
    OrderId INTEGER NOT NULL,
    CreatedDate datetime,
    PaymentMethod nvarchar(100) COLLATE NOCASE,
    Remark nvarchar(500) COLLATE NOCASE,
    AuthCode nvarchar(100) COLLATE NOCASE
);
CREATE TABLE tblShoppingCart (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER NOT NULL,
    idUser uniqueidentifier NOT NULL,
    Qauntity INTEGER NOT NULL,
    UnitPrice decimal(18,2) NOT NULL,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblWishList (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    idComponent INTEGER NOT NULL,
    idMakeModel INTEGER NOT NULL,
    Condition nvarchar(50) COLLATE NOCASE,
    CreatedDate datetime,
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (idComponent) REFERENCES tblComponentCategoryMgmt(id),
    FOREIGN KEY (idMakeModel) REFERENCES tblModelMgmt(id)
);
CREATE TABLE tblWishListOffer (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idWishlist INTEGER NOT NULL,
    idVendor INTEGER NOT NULL,
    idProduct INTEGER NOT NULL,
    Price decimal(18,2) NOT NULL,
    DeliveryPrice decimal(18,2) NOT NULL,
    Warranty INTEGER,
    FOREIGN KEY (idWishlist) REFERENCES tblWishList(id),
    FOREIGN KEY (idVendor) REFERENCES tblVendor(id),
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id)
);
INSERT INTO tblOrderStatu (id, OrderStatus) VALUES (1, 'New'), (4, 'Cancelled'), (5, 'Delivered'), (20, 'Closed');
