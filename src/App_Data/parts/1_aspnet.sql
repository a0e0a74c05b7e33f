CREATE TABLE aspnet_Applications (
    ApplicationId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredApplicationName nvarchar(256) NOT NULL UNIQUE
);

CREATE TABLE aspnet_Users (
    UserId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    UserName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredUserName nvarchar(256) NOT NULL,
    IsAnonymous bit NOT NULL DEFAULT 0,
    LastActivityDate datetime NOT NULL,
    UNIQUE (ApplicationId, LoweredUserName),
    FOREIGN KEY (ApplicationId) REFERENCES aspnet_Applications(ApplicationId)
);

CREATE TABLE aspnet_Membership (
    UserId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    Password nvarchar(128) NOT NULL,
    PasswordFormat INTEGER NOT NULL DEFAULT 1,
    PasswordSalt nvarchar(128) NOT NULL,
    Email nvarchar(256) COLLATE NOCASE,
    LoweredEmail nvarchar(256),
    PasswordQuestion nvarchar(256),
    IsApproved bit NOT NULL,
    IsLockedOut bit NOT NULL DEFAULT 0,
    CreateDate datetime NOT NULL,
    LastLoginDate datetime NOT NULL,
    LastPasswordChangedDate datetime NOT NULL,
    Comment TEXT,
    FOREIGN KEY (UserId) REFERENCES aspnet_Users(UserId),
    FOREIGN KEY (ApplicationId) REFERENCES aspnet_Applications(ApplicationId)
);

CREATE TABLE aspnet_Roles (
    RoleId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    RoleName nvarchar(256) NOT NULL COLLATE NOCASE,
    LoweredRoleName nvarchar(256) NOT NULL,
    Description nvarchar(256),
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
