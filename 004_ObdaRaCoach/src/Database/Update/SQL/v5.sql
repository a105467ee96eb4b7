-- Update of the document database to version 5: animations.
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

CREATE TABLE animation (
  id_doc INT NOT NULL,
  vp_left INT,
  vp_top INT,
  vp_width INT,
  vp_height INT,
  fps INT,
  lastframe INT,
  scale SINGLE,
  PRIMARY KEY (id_doc)
);

CREATE TABLE animation_sequence (
  id_doc INT NOT NULL,
  id_item INT NOT NULL,
  id_seq INT NOT NULL,
  startframe INT,
  stopframe INT,
  id_path INT,
  item_visible_before INT,
  item_visible INT,
  item_visible_after INT,
  path_visible_before INT,
  path_visible INT,
  path_visible_after INT,
  angle_start INT,
  angle_stop INT,
  angle_dir INT,
  transparency_start INT,
  transparency_stop INT,
  width_start INT,
  width_stop INT,
  height_start INT,
  height_stop INT,
  PRIMARY KEY (id_doc, id_item, id_seq)
);
