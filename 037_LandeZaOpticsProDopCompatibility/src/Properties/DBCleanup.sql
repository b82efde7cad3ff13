-- Drops the v9 tables once DBUpdate has copied them into the v10 tables (their indexes go with
-- them). Referencing tables go first: the upgrader's connection checks foreign keys, and dropping
-- a table deletes its rows.
BEGIN;
DROP TABLE IF EXISTS [DOPProjectItem];
DROP TABLE IF EXISTS [DOPProject];
DROP TABLE IF EXISTS [DOPMetadata];
DROP TABLE IF EXISTS [DOPItem_DOPOutputItem];
DROP TABLE IF EXISTS [DOPItem_DOPInputItem];
DROP TABLE IF EXISTS [DOPItem];
DROP TABLE IF EXISTS [DOPSource_DOPFileSource];
DROP TABLE IF EXISTS [DOPSource];
DROP TABLE IF EXISTS [DOPCafAmbiguity];
DROP TABLE IF EXISTS [DOPFolder_DOPVolume];
DROP TABLE IF EXISTS [DOPFolder];
COMMIT;
