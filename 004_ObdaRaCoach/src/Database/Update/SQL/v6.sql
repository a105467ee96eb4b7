-- Update of the document database to version 6: transparency, clipping and flipping of pictures and symbols, own colour substitution of symbols.
-- Each statement ends with a semicolon at the end of a line and holds no blank or comment line.

ALTER TABLE graphitempicture ADD COLUMN transparency INT;

ALTER TABLE graphitempicture ADD COLUMN clip_x INT;

ALTER TABLE graphitempicture ADD COLUMN clip_y INT;

ALTER TABLE graphitempicture ADD COLUMN clip_width INT;

ALTER TABLE graphitempicture ADD COLUMN clip_height INT;

ALTER TABLE graphitempicture ADD COLUMN flip INT;

ALTER TABLE graphitemsymbol ADD COLUMN transparency INT;

ALTER TABLE graphitemsymbol ADD COLUMN clip_x INT;

ALTER TABLE graphitemsymbol ADD COLUMN clip_y INT;

ALTER TABLE graphitemsymbol ADD COLUMN clip_width INT;

ALTER TABLE graphitemsymbol ADD COLUMN clip_height INT;

ALTER TABLE graphitemsymbol ADD COLUMN flip INT;

ALTER TABLE graphitemsymbol ADD COLUMN own_color_subst INT;

UPDATE graphitempicture SET transparency = 255, flip = 0;

UPDATE graphitemsymbol SET transparency = 255, flip = 0;
