CREATE TABLE IF NOT EXISTS Prices (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ItemId TEXT,
    CrawlerId INTEGER,
    Name TEXT,
    Price NUMERIC,
    Qty INTEGER,
    Since DATE,
    DateUpdated DATETIME
);
