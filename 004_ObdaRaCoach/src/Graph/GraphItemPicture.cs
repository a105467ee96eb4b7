/*
 * Drawing item that shows a picture read from a file, or from a stream handed out by the document
 * environment. The image is loaded lazily on first use and then cached; FreeImage drops it and
 * clears the loaded flag so the next GetImage reads the current m_filename again. Serialization
 * stores the file name as passed through the environment's TranslateFileName, and restores the
 * rotation state in a fixed order before Rotate. Size, validity checks and drawing of a missing
 * image all go through GetImage.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph.KontextMenu.Pages;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Drawing;
using ObdaRa.Shared;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Utils;

namespace ObdaRa.Coach.Graph
{
  /// <summary>
  ///Item to show images
  /// </summary>
  [Serializable] public class GraphItemPicture : GraphItemImage
  {
    private string m_filename;

    private Image m_image;
    /// <summary>
    /// Set once a load has been tried, even a failed one, so a missing or broken file is not reread
    /// on every paint; cleared only by FreeImage.
    /// </summary>
    private bool m_imageLoaded;

    public GraphItemPicture() : base()
    {
    }

    /// <summary>
    /// Initializes the flags
    /// </summary>
    protected override void InitFlags()
    {
      base.InitFlags();

      // Pictures get a transparent background once the base flags are set.
      m_background = Color.Transparent;
    }

    /// <summary>
    /// Reinitializes the insert size depending on the image
    /// </summary>
    public void ReInitInsertSize()
    {
      // The insert size is the image size bounded by LimitedBoundingRect, and AspectRatio is set
      // only after InsertSize has been updated.
      InsertSize = DrawToolCreate.LimitedBoundingRect(ImageSize).Size;
      AspectRatio = AspectRatioInsertSize;
    }

    private void FreeImage()
    {
      if (m_image != null)
      {
        m_image.Dispose();
        m_image = null;
      }
      m_imageLoaded = false;
    }

    #region Serialize

    /// <summary>
    /// Magic constructor used for deserialization
    /// </summary>
    /// <param name="info">SerializationInfo object</param>
    /// <param name="context">StreamingContext object</param>
    protected GraphItemPicture(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      string filename = info.GetString("filename");
      IDocEnv docEnv = context.Context as IDocEnv;
      if (docEnv != null)
      {
        filename = docEnv.TranslateFileName(filename);
      }
      m_filename = filename;
      Transparency = info.GetByte("transparency");

      // Rotation point and real size are read first so the rotated bounds can be rebuilt before
      // the angle is applied.
      DeserializeItemRotationPoint(info);
      DeserializeItemRealSize(info);
      SetRotatedBoundsAfterDeserialize();

      DeserializeRotationAngle(info);

      // Rotate needs a valid rotated rectangle
      Rotate(m_angle);

      // Loading the image here makes the insert size follow the actual picture; without an image
      // InsertSize is left as it is.
      Image image = GetImage();
      if (image != null)
      {
        InsertSize = DrawToolCreate.LimitedInsertSize(image.Size);
      }
    }

    /// <summary>
    /// Method for serializing the object
    /// </summary>
    /// <param name="info">SerializationInfo object</param>
    /// <param name="context">StreamingContext object</param>
    protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.OnGetObjectData(info, context);

      string filename = m_filename;
      IDocEnv docEnv = context.Context as IDocEnv;
      if (docEnv != null)
      {
        filename = docEnv.TranslateFileName(filename);
      }
      info.AddValue("filename", filename);
      info.AddValue("transparency", Transparency);

      SerializeRotatableBounds(info);
    }

    protected override void OnTranslateDocEnv(IDocEnv docEnv)
    {
      // Setting FileName frees the cached image only when the translated name differs from the old
      // one.
      FileName = docEnv.TranslateFileName(m_filename);

      // A stream from the environment takes precedence: the picture is loaded from it and the
      // loaded flag blocks a later file read; a null stream leaves loading to GetImage with the
      // new path.
      Stream stream = docEnv.TranslateFileNameToStream(m_filename);
      if(stream != null)
      {
        FreeImage();
        LoadImageFromStream(stream);
        stream.Dispose();        
      }
      base.OnTranslateDocEnv(docEnv);
    }

    #endregion

    public string FileName
    {
      get { return m_filename; }
      set
      {
        if (value != m_filename)
        {
          FreeImage();
          m_filename = value;
        }
      }
    }

    public Image Image
    {
      get {
        return GetImage();
      }
    }

    protected override Image GetImage()
    {
      if (!m_imageLoaded)
      {
        m_imageLoaded = true; // only try it one time
        if (!String.IsNullOrEmpty(m_filename) && File.Exists(m_filename))
        {
          try
          {
            m_image = ImageHelper.FromFile(m_filename);
          }
          catch
          {
            //ignore            
          }
        }
      }
      return m_image;
    }

    private void LoadImageFromStream(System.IO.Stream stream)
    {
      // The flag is set before the attempt, so a failed read leaves m_image null and GetImage
      // returns null without retrying the file.
      m_imageLoaded = true; // only try it one time
      try
      {
        m_image = ImageHelper.FromStream(stream);
      }
      catch
      {
          //ignore            
      }
    }

    /// <summary>
    /// Method for checking whether the image is correct
    /// </summary>
    public bool HasValidImage
    {
      get { return GetImage() != null; }
    }

    protected override Size ImageSize
    {
      get {
        Image image = GetImage();
        // A 32 by 32 placeholder size keeps layout working when the file is missing or unreadable.
        return image == null ? new Size(32, 32) : image.Size;
      }
    }

    /// <summary>
    /// Method for getting the available panels
    /// </summary>
	  public override List<System.Type> ItemPanels
	  {
      get
      {
        var list = base.ItemPanels;
        list.Add(typeof(TPageFilename));
        return list;
      }
	  }

    protected override void OnDrawInvalidImage(DrawContext d)
    {
      string info = ResMgr.GetString("UI_DrawItem_ImageNotFound", FileName);
      base.DrawInvalidItem(d, info);
    }

    #region Render

    public override RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
    {
      var item = base.Render(renderParent, renderTarget) as RenderItemGraphics;
      if (item != renderParent)
      {
        // Only names ending in png or gif, compared without case, keep the alpha channel; for
        // photo.JPG NeedsAlphaChannel is set to false.
        if (!m_filename.EndsWith("png", StringComparison.OrdinalIgnoreCase) && !m_filename.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
          item.NeedsAlphaChannel = false;
      }
      return item;
    }

    #endregion
  }

}
