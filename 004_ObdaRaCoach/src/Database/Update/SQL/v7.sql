-- Update of the document database to version 7: videos; protected and user-indexed symbol collections.
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

CREATE TABLE graphitemvideo (
  id_doc INT NOT NULL,
  id_item INT NOT NULL,
  pos_left INT,
  pos_top INT,
  pos_width INT,
  pos_height INT,
  filename VARCHAR(255),
  deinterlace INT,
  rate INT,
  repeat INT,
  tm_preview INT,
  tm_start INT,
  tm_stop INT,
  PRIMARY KEY (id_doc, id_item)
);

ALTER TABLE symcoll ADD COLUMN unlockpwd VARCHAR(255);

ALTER TABLE symcoll ADD COLUMN indexfile TEXT;
