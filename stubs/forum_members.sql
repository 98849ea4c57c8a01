-- 替身 (stand-in): the forum program's database cannot be had here. This creates only its member
-- table, with the prefix of web.config's tablepre and the columns that ChnageExp uses.
CREATE TABLE IF NOT EXISTS cdb_members (
    uid INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    username VARCHAR(15) NOT NULL UNIQUE,
    extcredits2 INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;
