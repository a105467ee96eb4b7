-- Update of the document database to version 4: symbol collections; symbols refer to their collection.
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

ALTER TABLE graphitemsymbol ADD COLUMN id_symcoll INT;

CREATE TABLE symcoll (
  id_symcoll INT NOT NULL,
  code_symcoll VARCHAR(50),
  name_symcoll VARCHAR(255),
  location_symcoll INT,
  filename VARCHAR(255),
  active BIT NOT NULL DEFAULT 0,
  import BIT NOT NULL DEFAULT 0,
  sport VARCHAR(50),
  PRIMARY KEY (id_symcoll)
);
