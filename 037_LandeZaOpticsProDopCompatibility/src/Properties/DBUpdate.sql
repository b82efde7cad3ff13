-- Copies a v9 catalogue (910) into the v10 tables that DBSchema_v10 has just created; DBCleanup
-- then drops the v9 tables. The v9 layout is the one the 7.x-9.x upgraders edit (DbUpgrader722 to
-- DbUpgrader910): one table per entity type, a derived type's own columns in a table named
-- Base_Derived that shares the base row's Id:
--   DOPFolder (+ DOPFolder_DOPVolume), DOPSource (+ DOPSource_DOPFileSource, whose ParentFolderId
--   is the folder), DOPItem (+ DOPItem_DOPInputItem, DOPItem_DOPOutputItem), DOPMetadata,
--   DOPCafAmbiguity, DOPProject and DOPProjectItem.
-- v10 keeps one table per hierarchy, the type of a row in its discriminator column, and only file
-- sources. Ids are kept, so every reference stays valid. The foreign keys of the upgrader's
-- connection are checked once, at COMMIT, so rows can come in any order (a folder before its
-- parent, an output before its input item).
BEGIN;
PRAGMA defer_foreign_keys = ON;

INSERT INTO [CafAmbiguities] ([Id], [InstalledCafIDList])
SELECT [Id], [InstalledCafIDList] FROM [DOPCafAmbiguity];

INSERT INTO [Folders] ([Id], [ModificationDate], [Name], [ParentFolderId], [FolderTypeDiscriminator], [MountPoint], [Type], [UniqueId])
SELECT F.[Id], F.[ModificationDate], F.[Name], F.[ParentFolderId],
       CASE WHEN V.[Id] IS NULL THEN 'EFDOPFolder' ELSE 'EFDOPVolume' END,
       V.[MountPoint], V.[Type], V.[UniqueId]
FROM [DOPFolder] F LEFT JOIN [DOPFolder_DOPVolume] V ON V.[Id] = F.[Id];

INSERT INTO [Sources] ([Id], [Name], [Uuid], [CafAmbiguityId], [FolderId], [CafId], [MatchedDBVersion], [MatchingCafIdList], [SidecarNeedsToBeSaved], [FileModificationDate], [FileSize])
SELECT S.[Id], S.[Name], S.[Uuid], FS.[CafAmbiguityId], FS.[ParentFolderId], FS.[CafId], FS.[MatchedDBVersion], FS.[MatchingCafIdList], FS.[SidecarNeedsToBeSaved], FS.[FileModificationDate], FS.[FileSize]
FROM [DOPSource] S INNER JOIN [DOPSource_DOPFileSource] FS ON FS.[Id] = S.[Id];

INSERT INTO [Items] ([Id], [CreationDate], [ModificationDate], [Name], [StoreRank], [StoreSettings], [StoreProcessingStatus], [Uuid], [StoreRotation], [InputItemId], [SourceId], [ItemTypeDiscriminator], [StoreShouldProcess], [StoreFormat], [StoreProcessingDuration])
SELECT I.[Id], I.[CreationDate], I.[ModificationDate], I.[Name], I.[StoreRank], I.[StoreSettings], I.[StoreProcessingStatus], I.[Uuid], I.[StoreRotation],
       O.[InputItemId], I.[SourceId],
       CASE WHEN O.[Id] IS NULL THEN 'EFDOPInputItem' ELSE 'EFDOPOutputItem' END,
       II.[StoreShouldProcess], O.[StoreFormat], O.[StoreProcessingDuration]
FROM [DOPItem] I
LEFT JOIN [DOPItem_DOPInputItem] II ON II.[Id] = I.[Id]
LEFT JOIN [DOPItem_DOPOutputItem] O ON O.[Id] = I.[Id]
WHERE I.[SourceId] IS NULL OR I.[SourceId] IN (SELECT [Id] FROM [Sources]);

INSERT INTO [Metadatas] ([Id], [Aperture], [MaxAperture], [MaxApertureAlternate], [Author], [Body], [Copyright], [DataSize], [FlashMode], [ExposureProgram],
                         [FocalAmbiguity], [FocalLength], [FocalMax], [FocalMin], [FocusAmbiguity], [FocusingDistance], [FocusRange], [StoreFormatName],
                         [Height], [ImageSize], [ISO], [Lens], [MeteringMode], [Rotation], [RotationAmbiguity], [ShotDate], [Software], [Width], [IsRaw],
                         [ExposureTime], [ExposureBias], [ThumbnailRotation], [ModificationDate], [BodyId], [LensId], [LensName], [StoreLensInfo], [Maker],
                         [StoreCannotProcessReason], [CameraBodySoftVersion], [StorePixelFormat], [IsUpToDate], [SourceId])
SELECT [Id], [Aperture], [MaxAperture], [MaxApertureAlternate], [Author], [Body], [Copyright], [DataSize], [FlashMode], [ExposureProgram],
       IFNULL([FocalAmbiguity], 0), [FocalLength], [FocalMax], [FocalMin], IFNULL([FocusAmbiguity], 0), [FocusingDistance], [FocusRange], [StoreFormatName],
       [Height], [ImageSize], [ISO], [Lens], [MeteringMode], [Rotation], IFNULL([RotationAmbiguity], 0), [ShotDate], [Software], [Width], IFNULL([IsRaw], 0),
       [ExposureTime], [ExposureBias], [ThumbnailRotation], [ModificationDate], [BodyId], [LensId], [LensName], [StoreLensInfo], [Maker],
       [StoreCannotProcessReason], [CameraBodySoftVersion], [StorePixelFormat], [IsUpToDate], [SourceId]
FROM [DOPMetadata]
WHERE [SourceId] IS NULL OR [SourceId] IN (SELECT [Id] FROM [Sources]);

INSERT INTO [Projects] ([Id], [CreationDate], [ModificationDate], [Name], [OutputSettings])
SELECT [Id], [CreationDate], [ModificationDate], [Name], [OutputSettings] FROM [DOPProject];

INSERT INTO [ProjectsItems] ([ItemId], [ProjectId], [InsertionOrder])
SELECT [ItemId], [ProjectId], [InsertionOrder] FROM [DOPProjectItem]
WHERE [ItemId] IN (SELECT [Id] FROM [Items]);

COMMIT;
