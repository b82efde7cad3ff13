-- The v10 catalogue schema that DbUpgrader1000 (910 -> 1000) creates beside the v9 tables: the
-- tables of the v10 model (061's EF/DOPEDM.*). It is 061's EF/DOPDBSchema.sql (the schema of a new
-- catalogue, at 1100) without what the later steps add: Metadatas IsMultiFrame (1030), Projects
-- ApplicationPath and ProjectTypeDiscriminator (1050), and the user_version, which the upgrader
-- base stamps. Keep the two in step.

CREATE TABLE [CafAmbiguities] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [InstalledCafIDList] NVARCHAR NOT NULL
);

CREATE TABLE [Folders] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [ModificationDate] DATETIME NOT NULL,
    [Name] NVARCHAR NOT NULL COLLATE NOCASE,
    [ParentFolderId] INTEGER NULL REFERENCES [Folders] ([Id]) ON DELETE CASCADE,
    [FolderTypeDiscriminator] NVARCHAR NOT NULL DEFAULT 'EFDOPFolder',
    [MountPoint] NVARCHAR NULL,
    [Type] NVARCHAR NULL,
    [UniqueId] NVARCHAR NULL
);

CREATE TABLE [Sources] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Name] NVARCHAR NOT NULL COLLATE NOCASE,
    [Uuid] NVARCHAR NOT NULL,
    [CafAmbiguityId] INTEGER NULL REFERENCES [CafAmbiguities] ([Id]) ON DELETE SET NULL,
    [FolderId] INTEGER NULL REFERENCES [Folders] ([Id]) ON DELETE CASCADE,
    [CafId] NVARCHAR NULL,
    [MatchedDBVersion] NVARCHAR NULL,
    [MatchingCafIdList] NVARCHAR NULL,
    [SidecarNeedsToBeSaved] BIT NULL,
    [FileModificationDate] DATETIME NULL,
    [FileSize] INTEGER NULL
);

CREATE TABLE [Items] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [CreationDate] DATETIME NOT NULL,
    [ModificationDate] DATETIME NOT NULL,
    [Name] NVARCHAR NOT NULL COLLATE NOCASE,
    [StoreRank] SMALLINT NULL,
    [StoreSettings] NVARCHAR NOT NULL,
    [StoreProcessingStatus] SMALLINT NULL,
    [Uuid] NVARCHAR NOT NULL,
    [StoreRotation] SMALLINT NULL,
    [InputItemId] INTEGER NULL REFERENCES [Items] ([Id]) ON DELETE CASCADE,
    [SourceId] INTEGER NULL REFERENCES [Sources] ([Id]) ON DELETE CASCADE,
    [ItemTypeDiscriminator] NVARCHAR NOT NULL DEFAULT 'EFDOPInputItem',
    [StoreShouldProcess] SMALLINT NULL,
    [StoreFormat] NVARCHAR NULL,
    [StoreProcessingDuration] INTEGER NULL
);

CREATE TABLE [Metadatas] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Aperture] FLOAT NULL,
    [MaxAperture] FLOAT NULL,
    [MaxApertureAlternate] FLOAT NULL,
    [Author] NVARCHAR NULL,
    [Body] NVARCHAR NULL,
    [Copyright] NVARCHAR NULL,
    [DataSize] INTEGER NULL,
    [FlashMode] FLOAT NULL,
    [ExposureProgram] INT NULL,
    [FocalAmbiguity] BIT NOT NULL DEFAULT 0,
    [FocalLength] FLOAT NULL,
    [FocalMax] FLOAT NULL,
    [FocalMin] FLOAT NULL,
    [FocusAmbiguity] BIT NOT NULL DEFAULT 0,
    [FocusingDistance] FLOAT NULL,
    [FocusRange] NVARCHAR NULL,
    [StoreFormatName] INTEGER NULL,
    [Height] INTEGER NULL,
    [ImageSize] INTEGER NULL,
    [ISO] INT NULL,
    [Lens] NVARCHAR NULL,
    [MeteringMode] INT NULL,
    [Rotation] SMALLINT NULL,
    [RotationAmbiguity] BIT NOT NULL DEFAULT 0,
    [ShotDate] DATETIME NULL,
    [Software] NVARCHAR NULL,
    [Width] INTEGER NULL,
    [IsRaw] BIT NOT NULL DEFAULT 0,
    [ExposureTime] FLOAT NULL,
    [ExposureBias] FLOAT NULL,
    [ThumbnailRotation] SMALLINT NULL,
    [ModificationDate] DATETIME NULL,
    [BodyId] INTEGER NULL,
    [LensId] NVARCHAR NULL,
    [LensName] NVARCHAR NULL,
    [StoreLensInfo] NVARCHAR NULL,
    [Maker] NVARCHAR NULL,
    [StoreCannotProcessReason] SMALLINT NULL,
    [CameraBodySoftVersion] NVARCHAR NULL,
    [StorePixelFormat] INTEGER NULL,
    [IsUpToDate] BIT NOT NULL DEFAULT 0,
    [StoreGPSLatitude] NVARCHAR NULL,
    [GPSLatitudeRef] NVARCHAR NULL,
    [StoreGPSLongitude] NVARCHAR NULL,
    [GPSLongitudeRef] NVARCHAR NULL,
    [GPSAltitude] FLOAT NULL,
    [GPSAltitudeRef] INT NULL,
    [Rating] INT NULL,
    [XmpRating] INT NULL,
    [XmpModificationDate] DATETIME NULL,
    [SourceId] INTEGER NULL REFERENCES [Sources] ([Id]) ON DELETE CASCADE
);

CREATE TABLE [Projects] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [CreationDate] DATETIME NOT NULL,
    [ModificationDate] DATETIME NOT NULL,
    [Name] NVARCHAR NOT NULL,
    [OutputSettings] NVARCHAR NOT NULL
);

CREATE TABLE [ProjectsItems] (
    [ItemId] INTEGER NOT NULL REFERENCES [Items] ([Id]) ON DELETE CASCADE,
    [ProjectId] INTEGER NOT NULL REFERENCES [Projects] ([Id]) ON DELETE CASCADE,
    [InsertionOrder] INTEGER NOT NULL,
    PRIMARY KEY ([ItemId], [ProjectId])
);

CREATE INDEX [idx_Folders_ParentFolderId_Name] ON [Folders] ([ParentFolderId], [Name] COLLATE NOCASE);
CREATE INDEX [idx_Sources_FolderId_Name] ON [Sources] ([FolderId], [Name] COLLATE NOCASE);
CREATE INDEX [idx_Sources_CafAmbiguityId] ON [Sources] ([CafAmbiguityId]);
CREATE INDEX [idx_Items_SourceId] ON [Items] ([SourceId]);
CREATE INDEX [idx_Items_InputItemId] ON [Items] ([InputItemId]);
CREATE INDEX [idx_Items_Name] ON [Items] ([Name] COLLATE NOCASE);
CREATE INDEX [idx_Metadatas_SourceId] ON [Metadatas] ([SourceId]);
CREATE INDEX [idx_ProjectsItems_ProjectId] ON [ProjectsItems] ([ProjectId]);
