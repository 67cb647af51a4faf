-- The tables that serverInfo (ServerinfoForDB.cs) reads, typed as its reader converts them.
-- The main database and the kid database are both made from this file.
CREATE TABLE IF NOT EXISTS pb_masterserverlist2024 (
    Row_Num INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Production INT NULL,
    IPAddress VARCHAR(64) NULL,
    ActiveUsers INT NULL,
    CPUStatus INT NULL,
    Country VARCHAR(64) NULL,
    ServerName VARCHAR(64) NULL,
    `Long` INT NULL,
    Lati INT NULL
);

CREATE TABLE IF NOT EXISTS mastercustomerall2024 (
    UserName VARCHAR(255) NULL
);
