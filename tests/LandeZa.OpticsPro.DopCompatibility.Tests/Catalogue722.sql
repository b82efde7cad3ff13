-- A catalogue at version 722 in the v7-v9 layout that the upgraders 750 to 1000 edit (see 037's
-- Properties/DBUpdate.sql): one table per entity type, Name columns and the text columns
-- declared as the 8.x upgraders rewrite them.
CREATE TABLE [DOPCafAmbiguity] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [InstalledCafIDList] NVARCHAR NOT NULL);
CREATE TABLE [DOPFolder] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [ModificationDate] DATETIME NOT NULL, Name NVARCHAR ( 255 ) NOT NULL,
    [ParentFolderId] INTEGER NULL REFERENCES [DOPFolder] ([Id]) ON DELETE CASCADE);
CREATE TABLE [DOPFolder_DOPVolume] ([Id] INTEGER PRIMARY KEY NOT NULL REFERENCES [DOPFolder] ([Id]) ON DELETE CASCADE,
    [MountPoint] NVARCHAR NULL, [Type] NVARCHAR NULL, [UniqueId] NVARCHAR NULL);
CREATE TABLE [DOPSource] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, Name NVARCHAR ( 2147483647 ) NOT NULL, [Uuid] NVARCHAR NOT NULL);
CREATE TABLE [DOPSource_DOPFileSource] ([Id] INTEGER PRIMARY KEY NOT NULL REFERENCES [DOPSource] ([Id]) ON DELETE CASCADE,
    [ParentFolderId] INTEGER NULL REFERENCES [DOPFolder] ([Id]) ON DELETE CASCADE, [CafId] NVARCHAR NULL, [MatchedDBVersion] NVARCHAR NULL,
    [MatchingCafIdList] NVARCHAR NULL, [CafAmbiguityId] INTEGER NULL REFERENCES [DOPCafAmbiguity] ([Id]) ON DELETE SET NULL,
    [SidecarNeedsToBeSaved] BIT NULL, [FileModificationDate] DATETIME NULL, [FileSize] INTEGER NULL);
CREATE TABLE [DOPItem] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [CreationDate] DATETIME NOT NULL, [ModificationDate] DATETIME NOT NULL,
    Name NVARCHAR ( 255 ) NOT NULL, [StoreRank] SMALLINT NULL, [StoreSettings] NVARCHAR NOT NULL, [StoreProcessingStatus] SMALLINT NULL,
    [Uuid] NVARCHAR NOT NULL, [StoreRotation] SMALLINT NULL, [SourceId] INTEGER NULL REFERENCES [DOPSource] ([Id]) ON DELETE CASCADE);
CREATE TABLE [DOPItem_DOPInputItem] ([Id] INTEGER PRIMARY KEY NOT NULL REFERENCES [DOPItem] ([Id]) ON DELETE CASCADE, [StoreShouldProcess] SMALLINT NULL);
CREATE TABLE [DOPItem_DOPOutputItem] ([Id] INTEGER PRIMARY KEY NOT NULL REFERENCES [DOPItem] ([Id]) ON DELETE CASCADE,
    [InputItemId] INTEGER NULL REFERENCES [DOPItem] ([Id]) ON DELETE CASCADE, [StoreFormat] NVARCHAR NULL, [StoreProcessingDuration] INTEGER NULL);
CREATE TABLE [DOPMetadata] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [Aperture] FLOAT NULL, [Author] NVARCHAR NULL, [Body] NVARCHAR NULL,
    [Copyright] NVARCHAR NULL, [DataSize] INTEGER NULL, [FlashMode] FLOAT NULL, [FocalAmbiguity] BIT NOT NULL DEFAULT 0, [FocalLength] FLOAT NULL,
    [FocalMax] FLOAT NULL, [FocalMin] FLOAT NULL, [FocusAmbiguity] BIT NOT NULL DEFAULT 0, [FocusingDistance] FLOAT NULL, [FocusRange] NVARCHAR NULL,
    FormatName NVARCHAR ( 2147483647 ) NULL, [Height] INTEGER NULL, [ImageSize] INTEGER NULL, [ISO] INT NULL, [Lens] NVARCHAR NULL,
    MeteringMode NVARCHAR ( 2147483647 ) NULL, [Rotation] SMALLINT NULL, [RotationAmbiguity] BIT NOT NULL DEFAULT 0, [ShotDate] DATETIME NULL,
    [Software] NVARCHAR NULL, [Width] INTEGER NULL, [IsRaw] BIT NOT NULL DEFAULT 0, [ExposureTime] FLOAT NULL, [ExposureBias] FLOAT NULL,
    [ThumbnailRotation] SMALLINT NULL, [ModificationDate] DATETIME NULL, [BodyId] INTEGER NULL, [LensId] NVARCHAR NULL, [LensName] NVARCHAR NULL,
    [StoreLensInfo] NVARCHAR NULL, [Maker] NVARCHAR NULL, [StoreCannotProcessReason] SMALLINT NULL, [CameraBodySoftVersion] NVARCHAR NULL,
    [SourceId] INTEGER NULL REFERENCES [DOPSource] ([Id]) ON DELETE CASCADE);
CREATE TABLE [DOPProject] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [CreationDate] DATETIME NOT NULL, [ModificationDate] DATETIME NOT NULL,
    [Name] NVARCHAR NOT NULL, [OutputSettings] NVARCHAR NOT NULL);
CREATE TABLE [DOPProjectItem] ([ItemId] INTEGER NOT NULL REFERENCES [DOPItem] ([Id]) ON DELETE CASCADE,
    [ProjectId] INTEGER NOT NULL REFERENCES [DOPProject] ([Id]) ON DELETE CASCADE, [InsertionOrder] INTEGER NOT NULL, PRIMARY KEY ([ItemId], [ProjectId]));
CREATE INDEX [idx_DOPItem_Name] ON [DOPItem] ([Name]);
CREATE INDEX [idx_DOPSource_Name] ON [DOPSource] ([Name]);
CREATE INDEX [idx_DOPFolder_Name] ON [DOPFolder] ([Name]);

-- A volume and a folder on it, and the same folder in other case with a lower Id and no files.
INSERT INTO [DOPFolder] VALUES (1, '2014-05-01 10:00:00', 'C:', NULL), (2, '2014-05-01 10:00:00', 'PHOTOS', 1), (3, '2014-05-02 10:00:00', 'Photos', 1);
INSERT INTO [DOPFolder_DOPVolume] VALUES (1, 'C:\', 'Fixed', 'volume-1');
INSERT INTO [DOPCafAmbiguity] VALUES (1, 'caf-1;caf-2');
-- A file source in the folder, and a source that no file source row refers to.
INSERT INTO [DOPSource] VALUES (1, 'IMG_0001.jpg', 'source-1'), (2, 'lost.jpg', 'source-2');
INSERT INTO [DOPSource_DOPFileSource] VALUES (1, 3, 'caf-1', '7.2', 'caf-1;caf-2', 1, 0, '2014-05-01 09:00:00', 1234);
-- An input item turned left (-1) left in processing, and its output.
INSERT INTO [DOPItem] VALUES (1, '2014-05-01 10:00:00', '2014-05-01 10:00:00', 'IMG_0001.jpg', 3, 'Settings = { Version = "7.2" }', 2, 'item-1', -1, 1),
                             (2, '2014-05-01 11:00:00', '2014-05-01 11:00:00', 'IMG_0001_out.jpg', 0, 'Settings = { Version = "7.2" }', 3, 'item-2', 0, 1);
INSERT INTO [DOPItem_DOPInputItem] VALUES (1, 1);
INSERT INTO [DOPItem_DOPOutputItem] VALUES (2, 1, 'Jpeg', 1500);
-- Cannot-process reason 66: NotEnoughMemory (64) on top of reason 2.
INSERT INTO [DOPMetadata] ([Id], [Body], [FormatName], [Height], [MeteringMode], [Width], [IsRaw], [BodyId], [StoreCannotProcessReason], [SourceId])
VALUES (1, 'One', 'JPEG', 3000, 'Spot', 4000, 0, 17001, 66, 1);
INSERT INTO [DOPProject] VALUES (1, '2014-05-01 10:00:00', '2014-05-03 10:00:00', 'Trips/2014', 'OutputSettings = {}');
INSERT INTO [DOPProjectItem] VALUES (1, 1, 0);

PRAGMA main.user_version = 722;
