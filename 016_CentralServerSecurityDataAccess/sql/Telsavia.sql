-- SQL Server schema of the tables that TelsaviaDataContext maps (CentralServerSecurity.DataAccess).
CREATE TABLE [dbo].[Office] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(256) NOT NULL
);

CREATE TABLE [dbo].[Project] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [ExternalId] NVARCHAR(38) NOT NULL,
    [Name] NVARCHAR(MAX) NOT NULL,
    [ProjectDatabase] NVARCHAR(MAX) NULL,
    [GlobalMessage] NVARCHAR(MAX) NULL,
    [DateCreated] DATETIME NULL,
    [RevitServerVersion] NVARCHAR(50) NOT NULL,
    [WorkingFolder] NVARCHAR(MAX) NULL,
    [DatabaseReady] BIT NOT NULL,
    [Photo] VARBINARY(MAX) NULL,
    [PhotoMime] NVARCHAR(25) NULL,
    [Location] NVARCHAR(MAX) NULL,
    [LocationLat] DECIMAL(9,6) NULL,
    [LocationLong] DECIMAL(9,6) NULL,
    [ExternalProjectId] NVARCHAR(100) NULL,
    [ExternalProjectRevitVersion] NVARCHAR(100) NULL,
    [ViewerVersion] NVARCHAR(250) NULL,
    [ProjectExternalDatasource] NVARCHAR(MAX) NULL,
    [Number] NVARCHAR(2000) NULL,
    [ExternalWorkingFolder] NVARCHAR(2000) NULL,
    [RemoteMonitored] BIT NOT NULL,
    [Active] BIT NOT NULL,
    [CreatedBy] NVARCHAR(MAX) NULL,
    [OfficeId] INT NULL REFERENCES [dbo].[Office]([Id]),
    [IsSecure] BIT NOT NULL
);

CREATE TABLE [dbo].[RevitUser] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [InternalId] NVARCHAR(38) NOT NULL,
    [ExternalId] NVARCHAR(256) NULL,
    [RevitUsername] NVARCHAR(256) NOT NULL,
    [Firstname] NVARCHAR(256) NULL,
    [Lastname] NVARCHAR(256) NULL,
    [Email] NVARCHAR(256) NULL,
    [AutodeskId] NVARCHAR(256) NULL,
    [ActiveDirectoryEnabled] BIT NOT NULL,
    [ActiveDirectoryUserId] NVARCHAR(256) NULL,
    [Disabled] BIT NOT NULL
);

CREATE TABLE [dbo].[UserRole] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [Type] NVARCHAR(64) NOT NULL
);

CREATE TABLE [dbo].[RevitUserRole] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [RevitUserId] INT NOT NULL REFERENCES [dbo].[RevitUser]([Id]) ON DELETE CASCADE,
    [UserRoleId] INT NOT NULL REFERENCES [dbo].[UserRole]([Id])
);

CREATE TABLE [dbo].[UserGroup] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(256) NOT NULL
);

CREATE TABLE [dbo].[UserGroupRevitUser] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [UserGroupId] INT NOT NULL REFERENCES [dbo].[UserGroup]([Id]) ON DELETE CASCADE,
    [RevitUserId] INT NOT NULL REFERENCES [dbo].[RevitUser]([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[UserGroupProject] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [UserGroupId] INT NOT NULL REFERENCES [dbo].[UserGroup]([Id]) ON DELETE CASCADE,
    [ProjectId] INT NOT NULL REFERENCES [dbo].[Project]([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[ReadOnlyUserGroup] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [UserGroupId] INT NOT NULL REFERENCES [dbo].[UserGroup]([Id]) ON DELETE CASCADE,
    [ProjectId] INT NOT NULL REFERENCES [dbo].[Project]([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[ProjectRevitUser] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [ProjectId] INT NOT NULL REFERENCES [dbo].[Project]([Id]) ON DELETE CASCADE,
    [RevitUserId] INT NOT NULL REFERENCES [dbo].[RevitUser]([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[ReadOnlyUser] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [ProjectId] INT NOT NULL REFERENCES [dbo].[Project]([Id]) ON DELETE CASCADE,
    [RevitUserId] INT NOT NULL REFERENCES [dbo].[RevitUser]([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[FolderPermission] (
    [Id] INT IDENTITY NOT NULL PRIMARY KEY,
    [ProjectId] INT NOT NULL REFERENCES [dbo].[Project]([Id]) ON DELETE CASCADE,
    [RelativePath] NVARCHAR(MAX) NOT NULL,
    [GroupId] INT NULL REFERENCES [dbo].[UserGroup]([Id]),
    [RevitUserId] INT NULL REFERENCES [dbo].[RevitUser]([Id]),
    [AllowAccess] BIT NOT NULL
);
