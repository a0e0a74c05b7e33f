CREATE TABLE tblCategoryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100)
);
CREATE TABLE tblComponentCategoryMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idParent INTEGER,
    idCategory INTEGER NOT NULL,
    Name nvarchar(200),
    Seq INTEGER,
    FOREIGN KEY (idCategory) REFERENCES tblCategoryMgmt(id)
);
CREATE TABLE tblUpdation (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    TableName nvarchar(100),
    UpdatedDateTime datetime
);
CREATE TABLE tblYearMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Year nvarchar(10)
);
CREATE TABLE tblMakeMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Make nvarchar(100),
    CreatedBy nvarchar(256),
    CreatedDate datetime,
    idYearFrom INTEGER,
    idYearTo INTEGER,
    FOREIGN KEY (idYearFrom) REFERENCES tblYearMgmt(id),
    FOREIGN KEY (idYearTo) REFERENCES tblYearMgmt(id)
);
CREATE TABLE tblModelMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idMake INTEGER NOT NULL,
    Name nvarchar(100),
    Seq INTEGER,
    CreatedBy nvarchar(256),
    CreatedDate datetime,
    FOREIGN KEY (idMake) REFERENCES tblMakeMgmt(id)
);
CREATE TABLE tblTrimMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Trim nvarchar(100),
    CreatedBy nvarchar(256),
    CreatedDate datetime,
    ModifiedBy nvarchar(256),
    ModifiedDate datetime
);
CREATE TABLE tblEngine (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100),
    CreatedBy nvarchar(256),
    CreatedDate datetime,
    ModifiedBy nvarchar(256),
    ModifiedDate datetime
);
CREATE TABLE tblTransmission (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name nvarchar(100),
    CreatedBy nvarchar(256),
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
CREATE TABLE tblMediaMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    FileName nvarchar(260),
    Name nvarchar(260),
    Author nvarchar(256),
    Description TEXT,
    Caption nvarchar(500),
    AltText INTEGER
);
CREATE TABLE tblProductMgmt (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idComponent INTEGER NOT NULL,
    idVendor INTEGER,
    Name nvarchar(500),
    Description TEXT,
    ImageUrl nvarchar(500),
    SKU nvarchar(100),
    SKUImageUrl nvarchar(500),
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
    Condition nvarchar(50),
    AllowBackOrder bit,
    SoldIndividually bit,
    Weight decimal(18,2),
    VolumeL decimal(18,2),
    VolumeW decimal(18,2),
    VolumeH decimal(18,2),
    IsPosted bit,
    IsDeleted bit DEFAULT 0,
    CreatedBy nvarchar(256),
    CreatedDate datetime,
    ModifiedBy nvarchar(256),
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
    MetaKey nvarchar(200),
    MetaValue TEXT,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id)
);
CREATE TABLE tblUserReview (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idProduct INTEGER NOT NULL,
    idUser uniqueidentifier NOT NULL,
    Review TEXT,
    Rate nvarchar(10),
    CreatedDate datetime,
    FOREIGN KEY (idProduct) REFERENCES tblProductMgmt(id),
    FOREIGN KEY (idUser) REFERENCES aspnet_Users(UserId)
);
CREATE TABLE tblRecommendedVehicle (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idVendor INTEGER NOT NULL,
    Make nvarchar(100),
    Model nvarchar(100),
    Trim nvarchar(100),
    FromYear nvarchar(10),
    ToYear nvarchar(10),
    Remark TEXT,
    Flag bit NOT NULL DEFAULT 0,
    FOREIGN KEY (idVendor) REFERENCES tblVendor(id)
);
CREATE TABLE tblRecommendedComponent (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    idVendor INTEGER NOT NULL,
    ComponentName nvarchar(200),
    Remark TEXT,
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
