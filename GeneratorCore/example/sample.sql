-- A small sample database for the example program and the tests: two tables and a foreign key.
DROP TABLE IF EXISTS CustomerOrder;
DROP TABLE IF EXISTS Customer;

CREATE TABLE Customer (
  CustomerId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CustomerName VARCHAR(50) NOT NULL,
  Notes TEXT NULL,
  ActiveFl BIT(1) NOT NULL DEFAULT 1,
  CreditLimit DECIMAL(10,2) NULL
);

CREATE TABLE CustomerOrder (
  CustomerOrderId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CustomerId INT NOT NULL,
  OrderDateTime DATETIME NOT NULL,
  Quantity TINYINT NULL,
  CONSTRAINT FK_CustomerOrder_Customer FOREIGN KEY (CustomerId) REFERENCES Customer (CustomerId)
);
