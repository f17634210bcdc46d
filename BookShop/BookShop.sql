CREATE TABLE Category (
    CategoryId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(100) NOT NULL
);
CREATE TABLE Book (
    BookId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(200) NOT NULL,
    ListPrice DECIMAL(19, 4) NOT NULL,
    PageSize SMALLINT NOT NULL,
    CategoryId INTEGER NOT NULL REFERENCES Category (CategoryId)
);
INSERT INTO Category (Name) VALUES ('Programming'), ('Databases'), ('Fiction');
INSERT INTO Book (Name, ListPrice, PageSize, CategoryId) VALUES
    ('Programming WCF Services', 49.99, 880, 1),
    ('Essential C#', 44.95, 1008, 1),
    ('Database System Concepts', 89.50, 1376, 2),
    ('Dune', 9.99, 604, 3);
