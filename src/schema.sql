-- The tables the reader reads and writes. Load into the reader's database, e.g.
--   mysql superticker < schema.sql
CREATE TABLE IF NOT EXISTS sr_users_hub (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    hub_name VARCHAR(255) NOT NULL UNIQUE
);

CREATE TABLE IF NOT EXISTS channel (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL,
    hubID INT NULL
);

CREATE TABLE IF NOT EXISTS named_asset (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL,
    description VARCHAR(255) NULL,
    hubID INT NULL
);

CREATE TABLE IF NOT EXISTS channel_segment_schedule (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    channelID INT NOT NULL,
    start DATETIME NOT NULL,
    end DATETIME NOT NULL,
    sourceID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS named_asset_schedule_master (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    channelID INT NOT NULL,
    namedAssetID INT NOT NULL,
    start DATETIME NOT NULL,
    end DATETIME NOT NULL,
    lastModifiedUserDate DATETIME NOT NULL,
    sourceID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS named_asset_schedule (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    channelID INT NOT NULL,
    namedAssetID INT NOT NULL,
    start DATETIME NOT NULL,
    end DATETIME NOT NULL,
    msID INT NOT NULL
);

-- One row per data source; SourceTracking finds or adds it, and its ID tags schedule rows.
CREATE TABLE IF NOT EXISTS data_source (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NULL,
    short_name VARCHAR(64) NULL,
    type VARCHAR(64) NULL,
    url VARCHAR(1024) NULL,
    description VARCHAR(1024) NULL
);
