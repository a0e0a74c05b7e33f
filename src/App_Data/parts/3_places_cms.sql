CREATE TABLE tblCountryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Country nvarchar(100)
);
CREATE TABLE tblCountryStateMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idCountry INTEGER NOT NULL,
    Name nvarchar(100),
    ShortName nvarchar(50),
    Seq INTEGER,
    FOREIGN KEY (idCountry) REFERENCES tblCountryMgmt(id)
);
CREATE TABLE tblStateCityMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idState INTEGER NOT NULL,
    Name nvarchar(100),
    ShortName nvarchar(50),
    Seq INTEGER,
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id)
);
CREATE TABLE tblWorkshopMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(200),
    PersonInCharge nvarchar(200),
    Address nvarchar(500),
    CompanyNumber nvarchar(100),
    ContactNumber nvarchar(50),
    Email nvarchar(200),
    ImageUrl nvarchar(500),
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
    Address nvarchar(500),
    Title nvarchar(200),
    FOREIGN KEY (idAuthorizeWorkshop) REFERENCES tblWorkshopMgmt(id)
);
CREATE TABLE tblDeliveryAddress (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idUser uniqueidentifier NOT NULL,
    Name nvarchar(200),
    ContactNo nvarchar(50),
    idState INTEGER NOT NULL,
    idCity INTEGER NOT NULL,
    Address nvarchar(500),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (idState) REFERENCES tblCountryStateMgmt(id),
    FOREIGN KEY (idCity) REFERENCES tblStateCityMgmt(id)
);
CREATE TABLE tblPageMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title nvarchar(200),
    Parent INTEGER,
    Description TEXT,
    PageType nvarchar(50),
    pageImageUrl nvarchar(500),
    Slug nvarchar(200)
);
CREATE TABLE tblPageMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idPage INTEGER NOT NULL,
    MetaKey nvarchar(200),
    MetaValue TEXT,
    FOREIGN KEY (idPage) REFERENCES tblPageMgmt(id)
);
CREATE TABLE tblMenuMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MenuLabel nvarchar(200)
);
CREATE TABLE tblMenuStructure (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMenu INTEGER NOT NULL,
    idPage INTEGER NOT NULL,
    idParent INTEGER,
    Depth INTEGER NOT NULL,
    LeftNumber INTEGER,
    RightNumber INTEGER,
    NavigationLabel nvarchar(200),
    TitleAttribute nvarchar(200),
    FOREIGN KEY (idMenu) REFERENCES tblMenuMgmt(id),
    FOREIGN KEY (idPage) REFERENCES tblPageMgmt(id)
);
CREATE TABLE tblMenuMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMenu INTEGER NOT NULL,
    MetaKey nvarchar(200),
    MetaValue TEXT,
    FOREIGN KEY (idMenu) REFERENCES tblMenuMgmt(id)
);
CREATE TABLE tblBannerMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    BannerId INTEGER NOT NULL,
    ImageUrl nvarchar(500),
    alt nvarchar(200),
    UrlLink nvarchar(500),
    Description TEXT,
    FOREIGN KEY (BannerId) REFERENCES tblBanner(id)
);
CREATE TABLE tblBannerMetaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idBanner INTEGER NOT NULL,
    MetaKey nvarchar(200),
    MetaValue TEXT,
    FOREIGN KEY (idBanner) REFERENCES tblBannerMgmt(id)
);
CREATE TABLE tblFaqHelp (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Type nvarchar(200),
    Description TEXT,
    Seq INTEGER
);
CREATE TABLE tblBlacklistedVehicle (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    EngineNo nvarchar(100),
    RegistrationNo nvarchar(50),
    ChassisNo nvarchar(100),
    DateofLoss datetime,
    Remarks nvarchar(500)
);
CREATE TABLE tblAuthorizedCompany (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FullName nvarchar(200)
);
INSERT INTO tblCountryMgmt (id, Country) VALUES (10, 'Malaysia');
INSERT INTO tblCountryStateMgmt (id, idCountry, Name) VALUES (1, 10, 'Selangor'), (2, 10, 'Kuala Lumpur'), (3, 10, 'Penang'), (4, 10, 'Johor');
INSERT INTO tblStateCityMgmt (id, idState, Name) VALUES (1, 1, 'Shah Alam'), (2, 1, 'Petaling Jaya'), (3, 2, 'Kuala Lumpur'), (4, 3, 'George Town'), (5, 4, 'Johor Bahru');
