CREATE TABLE tblOrderStatu (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderStatus nvarchar(100)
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
    Password nvarchar(128),
    VendorCode nvarchar(50),
    CompanyName nvarchar(200),
    RegistrationNo nvarchar(100),
    BillingAddress1 nvarchar(200),
    BillingAddress2 nvarchar(200),
    BillingAddress3 nvarchar(200),
    BillingAddress4 nvarchar(200),
    PostCode nvarchar(20),
    Phone1 nvarchar(50),
    Phone2 nvarchar(50),
    Fax1 nvarchar(50),
    Fax2 nvarchar(50),
    Area nvarchar(100),
    Email nvarchar(256),
    VendorWebsite nvarchar(256),
    Attension nvarchar(200),
    BusinessNature nvarchar(200),
    Agent nvarchar(200),
    Currency nvarchar(20),
    BranchWarehouseLocation nvarchar(200),
    BranchCode nvarchar(50),
    BranchName nvarchar(200),
    BranchAddress1 nvarchar(200),
    BranchAddress2 nvarchar(200),
    BranchAddress3 nvarchar(200),
    BranchAddress4 nvarchar(200),
    BranchPostCode nvarchar(20),
    BranchAttension nvarchar(200),
    BranchPhone1 nvarchar(50),
    BranchPhone2 nvarchar(50),
    BranchFax1 nvarchar(50),
    BranchFax2 nvarchar(50),
    BranchAgent nvarchar(200),
    BranchArea nvarchar(100),
    BranchEmail nvarchar(256),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblVendorApplication (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200),
    PreferredName nvarchar(200),
    HandPhoneNo nvarchar(50),
    CompanyName nvarchar(200),
    CompanyNumber nvarchar(100),
    Address nvarchar(500),
    OfficeNumber1 nvarchar(50),
    OfficeNumber2 nvarchar(50),
    OfficeH_PNo nvarchar(50),
    FaxNo nvarchar(50),
    Email nvarchar(256)
);
CREATE TABLE tblVendor_SellerApplication (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200),
    PreferredName nvarchar(200),
    HandPhoneNo nvarchar(50),
    CompanyName nvarchar(200),
    CompanyNumber nvarchar(100),
    Address nvarchar(500),
    OfficeNumber1 nvarchar(50),
    OfficeNumber2 nvarchar(50),
    OfficeH_PNo nvarchar(50),
    FaxNo nvarchar(50),
    Email nvarchar(256)
);
CREATE TABLE tblRegisteredUser (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    Email1 nvarchar(256),
    Email2 nvarchar(256),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblOrder (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    StoreId uniqueidentifier NOT NULL,
    CustomerId uniqueidentifier NOT NULL,
    OrderStatusId INTEGER,
    PaymentStatusId INTEGER,
    PaymentMethodSystemName nvarchar(100),
    BillingCustomerName nvarchar(200),
    BillingAddress nvarchar(500),
    BillingCity nvarchar(100),
    BillingState nvarchar(100),
    BillingCountry nvarchar(100),
    BillingContactNo nvarchar(50),
    ShippingCustomerName nvarchar(200),
    ShippingAddress nvarchar(500),
    ShippingCity nvarchar(100),
    ShippingState nvarchar(100),
    ShippingCountry nvarchar(100),
    ShippingContactNo nvarchar(50),
    OrderSubtotalInclTax decimal(18,2),
    OrderSubtotalExclTax decimal(18,2),
    OrderShippingInclTax decimal(18,2),
    OrderShippingExclTax decimal(18,2),
    PaymentMethodAdditionalFeeInclTax decimal(18,2),
    OrderTax decimal(18,2),
    OrderTotal decimal(18,2),
    AuthorizationTransactionCode nvarchar(200),
    PurchaseOrderNumber nvarchar(100),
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
    ItemWeight nvarchar(50),
    idOrderStatus INTEGER,
    SerialNumber nvarchar(100),
    FOREIGN KEY (OrderId) REFERENCES tblOrder(id),
    FOREIGN KEY (ProductId) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idOrderStatus) REFERENCES tblOrderStatu(id)
);
CREATE TABLE tblPaymentSummary (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MerchantId nvarchar(100),
    TxnModel nvarchar(100),
    RefNo nvarchar(100),
    TxnAmt nvarchar(50),
    TxnCur nvarchar(10),
    TxnDesc nvarchar(500),
    TxnId nvarchar(100),
    TxnStatus nvarchar(50),
    ErrDesc nvarchar(500),
    Version nvarchar(50),
    Signature nvarchar(500),
    SettlementAmt nvarchar(50),
    SettlementCur nvarchar(10),
    OrderId INTEGER NOT NULL,
    CreatedDate datetime,
    PaymentMethod nvarchar(100),
    Remark nvarchar(500),
    AuthCode nvarchar(100)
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
    Condition nvarchar(50),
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
