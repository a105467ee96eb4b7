-- Update of the document database to version 3: labels on items, external links and colour substitution of symbols.
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

ALTER TABLE graphitem ADD COLUMN showlabel INT;

CREATE TABLE graphitem_colorsubst (
  id_doc INT NOT NULL,
  id_item INT NOT NULL,
  id_colorsubst INT NOT NULL,
  replace_type INT,
  old_color INT,
  new_color INT,
  PRIMARY KEY (id_doc, id_item, id_colorsubst)
);

CREATE TABLE graphitemlinkext (
  id_doc INT NOT NULL,
  id_item INT NOT NULL,
  pos_left INT,
  pos_top INT,
  pos_width INT,
  pos_height INT,
  filename VARCHAR(255),
  type_extdoc INT,
  PRIMARY KEY (id_doc, id_item)
);
