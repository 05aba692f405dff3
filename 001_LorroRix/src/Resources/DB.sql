-- The local store (DB.mdb, an Access 2000 file with the database password NOTE123) as LorroRix
-- expects it on first start. CDB.checkField and CDBV3.ChangeDataAndCreateTable add the rest.
CREATE TABLE [User] (ID COUNTER PRIMARY KEY, uid INTEGER, [guid] VARCHAR(50), list_iduid VARCHAR(255), list_id VARCHAR(255), content MEMO, create_time DATETIME, update_time DATETIME, update_timeNet DATETIME, done_time DATETIME, stick_time DATETIME, state INTEGER, isupdate BIT);
CREATE TABLE [TUserInfo] (nickname VARCHAR(255), uid VARCHAR(50), token VARCHAR(255));
