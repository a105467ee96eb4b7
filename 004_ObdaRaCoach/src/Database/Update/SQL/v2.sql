-- Update of the document database to version 2: page settings and the type of a document (exercise or template).
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

ALTER TABLE document ADD COLUMN type_doc INT;

ALTER TABLE document ADD COLUMN paper_width INT;

ALTER TABLE document ADD COLUMN paper_height INT;

ALTER TABLE document ADD COLUMN margin_left INT;

ALTER TABLE document ADD COLUMN margin_top INT;

ALTER TABLE document ADD COLUMN margin_right INT;

ALTER TABLE document ADD COLUMN margin_bottom INT;

ALTER TABLE document ADD COLUMN landscape BIT;
