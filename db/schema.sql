CREATE TABLE IF NOT EXISTS materials (MaterialID INT, UnitSmallID INT NULL);
CREATE TABLE IF NOT EXISTS unitsmall (UnitSmallID INT, UnitSmallName VARCHAR(100));
CREATE TABLE IF NOT EXISTS unitlarge (UnitLargeID INT, UnitLargeName VARCHAR(100));
CREATE TABLE IF NOT EXISTS unitratio (UnitLargeID INT, UnitSmallID INT, UnitLargeRatio INT, UnitSmallRatio INT);
