/*
 * Holds the settings for one frame range of an animated item, loading them from a DataRow or an
 * "aniseq" XML element and writing them back the same way. Every optional setting is a nullable
 * int, where null means "not set", and the public properties turn null into a default (visible, or
 * 0). Each setter that really changes a value sets Modified, which tells AppData.DocMgr. Sequences
 * are chained through PrevSeq and NextSeq, and changes to item visibility at a border or to a path
 * endpoint are passed on to the neighbours. The loading constructors only store the path id, so
 * Init must run once the item's graph tree exists to link the GraphItemLine.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Animation {
  /// <summary>
  /// Defines an animation sequence, which is defined as an amount of frames with the same animation settings.
  /// </summary>
  [Serializable()]
  public class AnimationSequence : IComparable {
    /// <summary>
    /// Frame range bounds; both ends count as inside the sequence (see ContainsFrame).
    /// </summary>
    private int startframe;
    private int stopframe;

    /// <summary>
    /// Not serialized, so a deserialized sequence always starts unmodified.
    /// </summary>
    [NonSerialized()] private bool modified;

    // The item that will be animated
    private AnimationItem ai;
    
    // The associated animation path, or null if not applicable
    [NonSerialized()]
    private GraphItemLine animationPath;

    // Previously recorded animationpath id
    private int? id_path = null;

    /// <summary>
    /// Visibility flags are three-state: null means not set and reads as visible, 0 means hidden,
    /// any other value means visible.
    /// </summary>
    private int? item_visible_before = null;
    private int? item_visible = null;
    private int? item_visible_after = null;
    private int? path_visible_before = null;
    private int? path_visible = null;
    private int? path_visible_after = null;

    /// <summary>
    /// Angle settings are loaded and saved only as a group of three; a group read with any null
    /// member stays entirely null.
    /// </summary>
    private int? angle_start = null;
    private int? angle_stop = null;
    private int? angle_dir = null;

    /// <summary>
    /// Transparency, width and height are each loaded and saved as a start/stop pair, never one
    /// value alone.
    /// </summary>
    private int? transparency_start = null;
    private int? transparency_stop = null;

    private int? width_start = null;
    private int? width_stop = null;
    private int? height_start = null;
    private int? height_stop = null;
    
    // The previous and next animation sequences
    [NonSerialized()]
    private AnimationSequence prevSeq, nextSeq;
    
    /// <summary>
    /// Sets only the frame range and item; all optional settings stay null, no path is linked and
    /// Modified stays false.
    /// </summary>
    public AnimationSequence(int startframe, int stopframe, AnimationItem ai) {
      this.startframe = startframe;
      this.stopframe = stopframe;
      this.ai = ai;
    }

    /// <summary>
    /// Searches for the animationpath reference
    /// </summary>
    public void Init() {
      // Only searches when no path is linked yet, an id is stored and the item has a graph tree;
      // otherwise it does nothing, so calling it again after the path is linked is harmless.
      if (animationPath == null && id_path.HasValue && ai.GraphItem != null) {
        searchAnimationPathItem();
      }
    }

    /// <summary>
    /// Clears every optional setting back to "not set" but keeps the frame range and the path id,
    /// and does not set Modified.
    /// </summary>
    public void ResetAnimation() {
      item_visible_before = null;
      item_visible = null;
      item_visible_after = null;

      path_visible_before = null;
      path_visible = null;
      path_visible_after = null;
      
      angle_start = angle_stop = angle_dir = null;
      transparency_start = transparency_stop = null;
      width_start = width_stop = null;
      height_start = height_stop = null;
    }

    public int StartFrame {
      get {
        return this.startframe;
      }
      set {
        // Modified is set only when the value actually differs.
        if (startframe != value) {
          this.startframe = value;
          this.Modified = true;
        }
      }
    }
    public int StopFrame {
      get {
        return this.stopframe;
      }
      set {
        if (stopframe != value) {
          this.stopframe = value;
          this.Modified = true;
        }
      }
    }

    public int? IdPath {
      get {
        // A linked path's own DocItemID wins over the stored id_path, so the two can differ until
        // the next FillRow or AnimationPath assignment.
        if (animationPath != null) return animationPath.DocItemID;
        return id_path;
      }
      set {
        if (value != id_path) {
          this.id_path = value;
          // Clearing the id also unlinks the path; a new id triggers a search that links the
          // matching line if one is found, which itself runs the AnimationPath setter.
          if (!id_path.HasValue) animationPath = null;
          else searchAnimationPathItem();
          Modified = true;
        }
      }
    }
    public bool HasPath {
      get {
        // Goes through IdPath, so it is true when either a path is linked or only an id is stored.
        return this.IdPath.HasValue;
      }
    }

    /// <summary>
    /// Gets or sets the animationpath using an element from the animationitem's graphitem tree
    /// </summary>
    public GraphItemLine AnimationPath {
      get {
        return this.animationPath;
      }
      set {
        // The early return skips the work when the same path is assigned again.
        if (animationPath == value) return;
        // Unlinks the old path's back reference before dropping it.
        if (animationPath != null) animationPath.AnimationSequence = null;
        animationPath = value;
        if (animationPath != null) animationPath.AnimationSequence = this;
        // A DocItemID of 0 is stored as no id, so the id is left null and read again later by
        // FillRow.
        if (animationPath == null || animationPath.DocItemID == 0) id_path = null;
        else id_path = animationPath.DocItemID;
        Modified = true;
      }
    }

    public bool ItemVisibleBefore {
      get {
        // Null reads as visible; only a stored 0 hides the item.
        return !item_visible_before.HasValue || item_visible_before.Value != 0;
      }
      set {
        if (value != ItemVisibleBefore) {
          // The inner check still matters when the value is unset: setting true on a null flag
          // changes nothing visible but would otherwise not store 1. Here the outer check already
          // filters that, so a stored value is written only when the visible result flips.
          if (!item_visible_before.HasValue || item_visible_before.Value != (value ? 1 : 0)) {
            item_visible_before = value ? 1 : 0;
            this.Modified = true;
          }
          // Keeps the border shared with the previous sequence in step. The previous one's
          // ItemVisibleAfter calls back into this setter through its NextSeq. That call stops at
          // the outer check because this value was already changed, so the chain does not loop.
          if (prevSeq != null) prevSeq.ItemVisibleAfter = value;
        }
      }
    }
    public bool ItemVisible {
      get {
        return !item_visible.HasValue || item_visible.Value != 0;
      }
      set {
        if (!item_visible.HasValue || item_visible.Value != (value ? 1 : 0)) {
          item_visible = value ? 1 : 0;
          this.Modified = true;
        }
      }
    }
    public bool ItemVisibleAfter {
      get {
        return !item_visible_after.HasValue || item_visible_after.Value != 0;
      }
      set {
        if (value != ItemVisibleAfter) {
          if (!item_visible_after.HasValue || item_visible_after.Value != (value ? 1 : 0)) {
            item_visible_after = value ? 1 : 0;
            this.Modified = true;
          }
          // Mirror of ItemVisibleBefore: pushes the new value to the next sequence's
          // ItemVisibleBefore, whose call back here ends at the outer check.
          if (nextSeq != null) nextSeq.ItemVisibleBefore = value;
        }
      }
    }

    public bool ItemVisibilityAffected {
      get {
        // True as soon as any one flag is stored, even if it is stored as visible (1).
        return item_visible_before.HasValue || item_visible.HasValue || item_visible_after.HasValue;
      }
    }

    public bool PathVisibleBefore {
      get {
        return !path_visible_before.HasValue || path_visible_before.Value != 0;
      }
      set {
        // Unlike the item flags, path flags are not passed on to neighbouring sequences.
        if (!path_visible_before.HasValue || path_visible_before.Value != (value ? 1 : 0)) {
          path_visible_before = value ? 1 : 0;
          this.Modified = true;
        }
      }
    }

    public bool PathVisible {
      get {
        return !path_visible.HasValue || path_visible.Value != 0;
      }
      set {
        if (!path_visible.HasValue || path_visible.Value != (value ? 1 : 0)) {
          path_visible = value ? 1 : 0;
          this.Modified = true;
        }
      }
    }
    public bool PathVisibleAfter {
      get {
        return !path_visible_after.HasValue || path_visible_after.Value != 0;
      }
      set {
        if (!path_visible_after.HasValue || path_visible_after.Value != (value ? 1 : 0)) {
          path_visible_after = value ? 1 : 0;
          this.Modified = true;
        }
      }
    }

    public bool PathVisibilityAffected {
      get {
        return path_visible_before.HasValue || path_visible.HasValue || path_visible_after.HasValue;
      }
    }

    public int AngleStart {
      get {
        // Reads 0 when unset, but AngleAffected and the save methods look at the raw nullable
        // fields, not this value.
        return angle_start ?? 0;
      }
      set {
        // Comparing int? with int: a null field differs from every value, so setting 0 on an unset
        // angle stores 0 and sets Modified.
        if (angle_start != value) {
          this.angle_start = value;
          this.Modified = true;
        }
      }
    }
    public int AngleStop {
      get {
        return angle_stop ?? 0;
      }
      set {
        if (angle_stop != value) {
          this.angle_stop = value;
          this.Modified = true;
        }
      }
    }
    /// <summary>
    /// Defines the direction of the angle difference.
    /// </summary>
    public int AngleDir {
      get {
        return angle_dir ?? 0;
      }
      set {
        if (angle_dir != value) {
          angle_dir = value;
          this.Modified = true;
        }
      }
    }
    public bool AngleAffected {
      get {
        // All three must be stored and the direction non-zero. Then the angle counts when start
        // and stop differ, or when the direction's magnitude exceeds 1. Example: start 90, stop
        // 90, dir 2 gives true; the same with dir 1 or -1 gives false.
        return
          angle_start.HasValue && angle_stop.HasValue && angle_dir.HasValue &&
          (angle_dir != 0) && ((angle_start != angle_stop) || Math.Abs(angle_dir.Value) > 1);
      }
    }

    public int TransparencyStart {
      get {
        return transparency_start ?? 0;
      }
      set {
        if (transparency_start != value) {
          this.transparency_start = value;
          this.Modified = true;
        }
      }
    }
    public int TransparencyStop {
      get {
        return transparency_stop ?? 0;
      }
      set {
        if (transparency_stop != value) {
          this.transparency_stop = value;
          this.Modified = true;
        }
      }
    }
    public bool TransparencyAffected {
      get {
        // True only when both ends are stored and differ; for example 0 and 50 gives true, 50 and
        // 50 gives false.
        return !(!transparency_start.HasValue ||
          !transparency_stop.HasValue ||
          transparency_start == transparency_stop);
      }
    }

    public int WidthStart {
      get {
        return width_start ?? 0;
      }
      set {
        if (width_start != value) {
          this.width_start = value;
          this.Modified = true;
        }
      }
    }
    public int WidthStop {
      get {
        return width_stop ?? 0;
      }
      set {
        if (width_stop != value) {
          this.width_stop = value;
          this.Modified = true;
        }
      }
    }
    public bool WidthAffected {
      get {
        // Same rule as transparency: both ends stored and different.
        return !(!width_start.HasValue || !width_stop.HasValue || width_start == width_stop);
      }
    }

    public int HeightStart {
      get {
        return height_start ?? 0;
      }
      set {
        if (height_start != value) {
          this.height_start = value;
          this.Modified = true;
        }
      }
    }
    public int HeightStop {
      get {
        return height_stop ?? 0;
      }
      set {
        if (height_stop != value) {
          this.height_stop = value;
          this.Modified = true;
        }
      }
    }
    public bool HeightAffected {
      get {
        // Same rule as transparency: both ends stored and different.
        return !(!height_start.HasValue || !height_stop.HasValue || height_start == height_stop);
      }
    }
    
    /// <summary>Gets or sets a variable that indicate if this animation sequence has been modified or not. When changing, also the DocMgr is notified so the document can be saved if required</summary>
    public bool Modified {
      get {
        return modified;
      }
      set {
        // Notifies the document manager only on a real change, so repeated sets of the same value
        // cost nothing.
        if (modified != value) {
          this.modified = value;
          AppData.DocMgr.UpdateModified();
        }
      }
    }


    public AnimationSequence PrevSeq {
      get {
        return prevSeq;
      }
      set {
        // Plain link with no back update; whoever orders the sequences must set both PrevSeq and
        // NextSeq on each pair.
        prevSeq = value;
      }
    }
    public AnimationSequence NextSeq {
      get {
        return nextSeq;
      }
      set {
        nextSeq = value;
      }
    }

    /// <summary>
    /// Creates a new animation item from the given database row
    /// </summary>
    /// <param name="row">Row that holds the item information</param>
    /// <param name="ai">Animation item for which this animation sequence applies</param>
    public AnimationSequence(DataRow row, AnimationItem ai) {
      // Fields are assigned directly, bypassing the setters, so Modified stays false and no path
      // lookup happens; Init links the path later.
      this.ai = ai;
      startframe = Convert.ToInt32(row["startframe"]);
      stopframe = Convert.ToInt32(row["stopframe"]);
      
      // Nullable columns map to nullable fields: a DBNull column leaves the setting unset rather
      // than 0.
      if (!row.IsNull("id_path")) id_path = Convert.ToInt32(row["id_path"]);
      if (!row.IsNull("item_visible_before")) item_visible_before = Convert.ToInt32(row["item_visible_before"]);
      if (!row.IsNull("item_visible")) item_visible = Convert.ToInt32(row["item_visible"]);
      if (!row.IsNull("item_visible_after")) item_visible_after = Convert.ToInt32(row["item_visible_after"]);
      
      if (!row.IsNull("path_visible_before")) path_visible_before = Convert.ToInt32(row["path_visible_before"]);
      if (!row.IsNull("path_visible")) path_visible = Convert.ToInt32(row["path_visible"]);
      if (!row.IsNull("path_visible_after")) path_visible_after = Convert.ToInt32(row["path_visible_after"]);
      
      // A group is read only when every column in it is non-null, so a row holding just
      // angle_start and angle_stop leaves all three angle fields null.
      if (!row.IsNull("angle_start") && !row.IsNull("angle_stop") && !row.IsNull("angle_dir")) {
        angle_start = Convert.ToInt32(row["angle_start"]);
        angle_stop = Convert.ToInt32(row["angle_stop"]);
        angle_dir = Convert.ToInt32(row["angle_dir"]);
      }
      if (!row.IsNull("transparency_start") && !row.IsNull("transparency_stop")) {
        transparency_start = Convert.ToInt32(row["transparency_start"]);
        transparency_stop = Convert.ToInt32(row["transparency_stop"]);
      }
      if (!row.IsNull("width_start") && !row.IsNull("width_stop")) {
        width_start = Convert.ToInt32(row["width_start"]);
        width_stop = Convert.ToInt32(row["width_stop"]);
      }
      if (!row.IsNull("height_start") && !row.IsNull("height_stop")) {
        height_start = Convert.ToInt32(row["height_start"]);
        height_stop = Convert.ToInt32(row["height_stop"]);
      }
    }

    public void FillRow(DataRow row) {
      // Picks up the id of a path that was linked while its DocItemID was 0, so the row gets
      // whatever id the path holds now.
      if (!id_path.HasValue && animationPath != null) {
        id_path = animationPath.DocItemID;
      }

      row["startframe"] = startframe;
      row["stopframe"] = stopframe;
      // Unset settings leave their columns untouched. When an existing row is reused, its earlier
      // values for those columns stay in place.
      if (id_path.HasValue) row["id_path"] = id_path.Value;
      if (item_visible_before.HasValue) row["item_visible_before"] = item_visible_before.Value;
      if (item_visible.HasValue) row["item_visible"] = item_visible.Value;
      if (item_visible_after.HasValue) row["item_visible_after"] = item_visible_after.Value;
      if (path_visible_before.HasValue) row["path_visible_before"] = path_visible_before.Value;
      if (path_visible.HasValue) row["path_visible"] = path_visible.Value;
      if (path_visible_after.HasValue) row["path_visible_after"] = path_visible_after.Value;
      // Groups are written only when complete, matching what the DataRow constructor accepts back.
      if (angle_start.HasValue && angle_stop.HasValue && angle_dir.HasValue) {
        row["angle_start"] = angle_start.Value;
        row["angle_stop"] = angle_stop.Value;
        row["angle_dir"] = angle_dir.Value;

      }
      if (transparency_start.HasValue && transparency_stop.HasValue) {
        row["transparency_start"] = transparency_start.Value;
        row["transparency_stop"] = transparency_stop.Value;
      }
      if (width_start.HasValue && width_stop.HasValue) {
        row["width_start"] = width_start.Value;
        row["width_stop"] = width_stop.Value;
      }
      if (height_start.HasValue && height_stop.HasValue) {
        row["height_start"] = height_start.Value;
        row["height_stop"] = height_stop.Value;
      }
    }

    /// <summary>Creates an xml node of the information in this animation sequence</summary>
    /// <param name="doc">The XmlDocument that handles the creation of the node</param>
    public XmlElement MakeXMLNode(XmlDocument doc) {
      XmlElement elt = doc.CreateElement("aniseq");
      elt.SetAttribute("startframe", startframe.ToString());
      elt.SetAttribute("stopframe", stopframe.ToString());
      // The condition and the written value both come from IdPath, which prefers the linked
      // path's DocItemID.
      if (IdPath.HasValue) elt.SetAttribute("id_path", IdPath.ToString());
      if (item_visible_before.HasValue) elt.SetAttribute("item_visible_before", item_visible_before.Value.ToString());
      if (item_visible.HasValue) elt.SetAttribute("item_visible", item_visible.Value.ToString());
      if (item_visible_after.HasValue) elt.SetAttribute("item_visible_after", item_visible_after.Value.ToString());
      if (path_visible_before.HasValue) elt.SetAttribute("path_visible_before", path_visible_before.Value.ToString());
      if (path_visible.HasValue) elt.SetAttribute("path_visible", path_visible.Value.ToString());
      if (path_visible_after.HasValue) elt.SetAttribute("path_visible_after", path_visible_after.Value.ToString());
      // Incomplete groups are skipped, the same rule FromXMLNode uses on reading.
      if (angle_start.HasValue && angle_stop.HasValue && angle_dir.HasValue) {
        elt.SetAttribute("angle_start", angle_start.Value.ToString());
        elt.SetAttribute("angle_stop", angle_stop.Value.ToString());
        elt.SetAttribute("angle_dir", angle_dir.Value.ToString());
      }
      if (transparency_start.HasValue && transparency_stop.HasValue) {
        elt.SetAttribute("transparency_start", transparency_start.Value.ToString());
        elt.SetAttribute("transparency_stop", transparency_stop.Value.ToString());
      }
      if (width_start.HasValue && width_stop.HasValue) {
        elt.SetAttribute("width_start", width_start.Value.ToString());
        elt.SetAttribute("width_stop", width_stop.Value.ToString());
      }
      if (height_start.HasValue && height_stop.HasValue) {
        elt.SetAttribute("height_start", height_start.Value.ToString());
        elt.SetAttribute("height_stop", height_stop.Value.ToString());
      }
      return elt;
    }

    /// <summary>Tries to create an animation sequence from the given xml element</summary>
    public static AnimationSequence FromXMLNode(XmlElement elt, AnimationItem ai) {
      // Returns null rather than throwing when the element is not an aniseq or lacks either frame
      // bound.
      if (elt.Name != "aniseq") return null;
      if (!elt.HasAttribute("startframe") || !elt.HasAttribute("stopframe")) return null;
      // Create animation sequence
      AnimationSequence aniseq = new AnimationSequence(
        XmlConvert.ToInt32(elt.GetAttribute("startframe")),
        XmlConvert.ToInt32(elt.GetAttribute("stopframe")), ai);
      // Read optional parameters (if present)
      if (elt.HasAttribute("id_path")) aniseq.id_path = XmlConvert.ToInt32(elt.GetAttribute("id_path"));
      // XmlConvert.ToInt32 throws on text that is not an integer, so one bad optional attribute
      // aborts the whole load.
      if (elt.HasAttribute("item_visible_before")) aniseq.item_visible_before = XmlConvert.ToInt32(elt.GetAttribute("item_visible_before"));
      if (elt.HasAttribute("item_visible")) aniseq.item_visible = XmlConvert.ToInt32(elt.GetAttribute("item_visible"));
      if (elt.HasAttribute("item_visible_after")) aniseq.item_visible_after = XmlConvert.ToInt32(elt.GetAttribute("item_visible_after"));
      if (elt.HasAttribute("path_visible_before")) aniseq.path_visible_before = XmlConvert.ToInt32(elt.GetAttribute("path_visible_before"));
      if (elt.HasAttribute("path_visible")) aniseq.path_visible = XmlConvert.ToInt32(elt.GetAttribute("path_visible"));
      if (elt.HasAttribute("path_visible_after")) aniseq.path_visible_after = XmlConvert.ToInt32(elt.GetAttribute("path_visible_after"));
      // Like the DataRow constructor, a group is read only when all of its attributes are present.
      if (elt.HasAttribute("angle_start") && elt.HasAttribute("angle_stop") && elt.HasAttribute("angle_dir")) {
        aniseq.angle_start = XmlConvert.ToInt32(elt.GetAttribute("angle_start"));
        aniseq.angle_stop = XmlConvert.ToInt32(elt.GetAttribute("angle_stop"));
        aniseq.angle_dir = XmlConvert.ToInt32(elt.GetAttribute("angle_dir"));
      }
      if (elt.HasAttribute("transparency_start") && elt.HasAttribute("transparency_stop")) {
        aniseq.transparency_start = XmlConvert.ToInt32(elt.GetAttribute("transparency_start"));
        aniseq.transparency_stop = XmlConvert.ToInt32(elt.GetAttribute("transparency_stop"));
      }
      if (elt.HasAttribute("width_start") && elt.HasAttribute("width_stop")) {
        aniseq.width_start = XmlConvert.ToInt32(elt.GetAttribute("width_start"));
        aniseq.width_stop = XmlConvert.ToInt32(elt.GetAttribute("width_stop"));
      }
      if (elt.HasAttribute("height_start") && elt.HasAttribute("height_stop")) {
        aniseq.height_start = XmlConvert.ToInt32(elt.GetAttribute("height_start"));
        aniseq.height_stop = XmlConvert.ToInt32(elt.GetAttribute("height_stop"));
      }
      // Return animation sequence
      return aniseq;
    }

    /// <summary>
    /// Searches in the given animationitem's GraphItem tree for an item with the given Id
    /// </summary>
    private void searchAnimationPathItem() {
      // Only lines in the same root tree as the animated item are searched.
      if (!id_path.HasValue || ai.GraphItem == null) return;
      // If the item's RootItem is not a GraphItemRoot, the cast yields null and the search ends
      // without linking anything.
      IDocItem rootItem = ai.GraphItem.RootItem as GraphItemRoot;
      if (rootItem == null) return;
      // The first GraphItemLine with a matching DocItemID wins.
      foreach (GraphItem item in ((GraphItemRoot)rootItem).ChildrenRecursive) {
        if (item is GraphItemLine && ((GraphItemLine)item).DocItemID == id_path.Value) {
          // Linking goes through the AnimationPath setter, so the line gets this sequence as its
          // AnimationSequence and Modified becomes true.
          this.AnimationPath = item as GraphItemLine;
          return;
        }
      }
    }

    /// <summary>
    /// Determines if the given frame number is in this AnimationSequence
    /// </summary>
    public bool ContainsFrame(int framenr) {
      // Inclusive on both ends: with frames 10 to 20, both 10 and 20 return true and 21 returns
      // false.
      return this.startframe <= framenr && this.stopframe >= framenr;
    }

    /// <summary>
    /// Gets if the path is currently visible, depending on the given frame
    /// </summary>
    /// <param name="framenr">Frame</param>
    /// <returns>true if path is visible. false otherwise</returns>
    public bool PathVisibleAt(int framenr) {
      // Example: with frames 10 to 20, frame 5 uses PathVisibleBefore, frame 25 uses
      // PathVisibleAfter, and frames 10 through 20 use PathVisible.
      if (framenr < this.StartFrame) return this.PathVisibleBefore;
      if (framenr > this.StopFrame) return this.PathVisibleAfter;
      return this.PathVisible;
    }

    /// <summary>Returns a description of the animation sequence</summary>
    public override string ToString() {
      List<string> attrs = new List<string>();
      // The label reflects the stored id, not whether a line is linked.
      if (id_path.HasValue) attrs.Add("Path");
      // Nullable comparison: null against null counts as equal, while null against a value, or two
      // different values, adds the label. Angle looks only at start and stop, not direction.
      if (angle_start != angle_stop) attrs.Add("Angle");
      if (transparency_start != transparency_stop) attrs.Add("Transparency");
      if (width_start != width_stop) attrs.Add("Width");
      if (height_start != height_stop) attrs.Add("Height");
      // Example: frames 10 to 20 with a path and differing widths give "10 - 20: Path, Width";
      // with nothing set it gives "10 - 20: ".
      return String.Format("{0} - {1}: {2}", startframe, stopframe, String.Join(", ", attrs.ToArray()));
    }

    /// <summary>Shows a properties dialog</summary>
    public bool ShowProperties() {
      // The dialog is modal and owned by the timeline window; the using block disposes it whatever
      // the result.
      using (FormAniSeqProp prop = new FormAniSeqProp(this)) {
        // Only an OK close returns true; Cancel or closing the window returns false.
        return prop.ShowDialog(FormTimeline.Instance) == DialogResult.OK;
      }
    }

    /// <summary>
    /// Handlers are kept out of serialization, so a deserialized sequence has no subscribers.
    /// </summary>
    [NonSerialized()]
    private EventHandler ew = null;
    /// <summary>Event that occurs when the AnimationSequence is about to be deleted</summary>
    public event EventHandler Deleting {
      add { ew += value; }
      remove { ew -= value; }
    }

    /// <summary>Deletes this animation sequence</summary>
    public void Delete() {
      // The path line is removed from its parent before anything else. The reference is kept until
      // after the next sequence's first point has been copied from it.
      if (animationPath != null) {
        animationPath.Parent.RemoveObject(this.AnimationPath);
        if (nextSeq != null && nextSeq.animationPath != null) {
          // Moves the next path's start to where this path started, so the chain of paths stays
          // joined after this one goes away.
          nextSeq.AnimationPath.GraphLine.Coord.SetPoint(0, animationPath.GraphLine.Coord.FirstPoint);
        }
        // Only the link is dropped; id_path keeps its value.
        animationPath = null;
        AppData.DocMgr.ActiveView.Refresh();
      }
      // Deleting is raised last, after the path has already been removed and the view refreshed.
      if (ew != null) ew(this, EventArgs.Empty);
    }

    public int CompareTo(object obj) {
      // Null or a non-sequence object always compares as -1, so this instance sorts before it.
      if (obj == null || !(obj is AnimationSequence)) return -1;
      // Sequences order by start frame only; two sequences with the same start compare as equal.
      return this.startframe.CompareTo(((AnimationSequence)obj).startframe);
    }

    /// <summary>
    /// Called when the first point of this sequence's animationpath is changed. Adjusts the path of a previous sequence if it has a path
    /// </summary>
    public void OnAnimationPathFirstPointChanged(Point newPos) {
      // Skips earlier sequences that have no path. Example: with A (path), B (no path) and C
      // (path), moving C's first point moves A's last point.
      AnimationSequence prev = prevSeq;
      while (prev != null && prev.AnimationPath == null) {
        prev = prev.PrevSeq;
      }
      if (prev != null) {
        // Moves the last coordinate of the nearest earlier path to the new position, so the two
        // paths stay joined.
        prev.AnimationPath.GraphLine.SetPoint(prev.AnimationPath.GraphLine.Coord.Count - 1, newPos);
      }
      else ai.MoveGraphItemCenterTo(newPos);
    }
    /// <summary>
    /// Called when the last point of this sequence's animationpath is changed. Adjusts the path of a following sequence if it has a path
    /// </summary>
    public void OnAnimationPathLastPointChanged(Point newPos) {
      AnimationSequence next = nextSeq;
      // Skips later sequences without a path; unlike the first-point case, nothing happens when no
      // later path exists.
      while (next != null && next.AnimationPath == null) {
        next = next.NextSeq;
      }
      if (next != null) {
        // Moves the first coordinate of the nearest later path to the new position, so the two
        // paths stay joined.
        next.AnimationPath.GraphLine.SetPoint(0, newPos);
      }
    }

  }
}
