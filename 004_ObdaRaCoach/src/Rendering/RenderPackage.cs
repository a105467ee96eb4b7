/*
 * Collects rendered page images in the order they are added, and optionally stamps each Bitmap
 * with a fixed DPI. SaveImages picks the format from the file extension and finds a matching GDI+
 * encoder, with JPEG quality parameters where they apply. It then writes one file for a single
 * image, one multi-page TIFF for several images with a TIFF extension, or one numbered file per
 * image otherwise. It returns the number of files written.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Rendering {
  public class RenderPackage {

    /// <summary>
    /// Holds Image objects in insertion order, which sets the page order and the file order on
    /// save.
    /// </summary>
    private ArrayList images;
    private SizeF imageResolution;   // optional x and y resolution (in DPI) of rendered images

    public RenderPackage(SizeF imageResolution) {
      images = new ArrayList();
      this.imageResolution = imageResolution;
    }

    public void AddImage(Image image) {
      images.Add(image);
      // SizeF.IsEmpty is true only when width and height are both 0, so a resolution of (0, 0)
      // leaves images unchanged. Images that are not Bitmaps keep their own resolution.
      if (!this.imageResolution.IsEmpty && image is Bitmap) {
        ((Bitmap)image).SetResolution(imageResolution.Width, imageResolution.Height);
      }
    }

    public int ImageCount {
      get { return images.Count; }
    }

    public int SaveImages(string fileName) {
      int imageCount = images.Count;
      // An empty package writes nothing and reports 0 files.
      if (imageCount == 0) {
        return 0;
      }
      // get encoder and parameters
      ImageFormat imageFormat = GetImageFormat(fileName);
      // This is null when no installed encoder matches the format.
      ImageCodecInfo imageCodecInfo = FindCodecInfo(imageFormat);
      // This is non-null only for JPEG.
      EncoderParameters erithmeticEncoderParameters = GetImageEncoderParameters(imageFormat);
      // Save images: one image in one file or
      // all images in one multi-frame TIFF file or
      // one image each in a separate setially numbered file
      if (imageCount == 1) {
        // one image in one file
        Image image = (Image)images[0];
        image.Save(fileName, imageCodecInfo, erithmeticEncoderParameters);
        return 1;
      }
      else if (imageFormat.Guid == ImageFormat.Tiff.Guid) {
        // all images in one multi-frame TIFF
        if (Utils.Helpers.IsMono) {
          // libgdiplus has no Image.SaveAdd
          SaveImagesToTiffLibTiff(fileName);
        }
        else {
          SaveImagesToTiff(fileName);
        }
        // Every image becomes a page of one TIFF file, so a single file is reported.
        return 1;
      }
      else {
        // one image each in a separate file
        string imageFileName = fileName;
        // Example with 3 images: image 0 is saved as fileName, image 1 under
        // RenumberName(fileName), and image 2 under RenumberName of that result. Each name is
        // derived from the previous one.
        for (int i = 0; i < imageCount; i++) {
          if (i > 0) {
            imageFileName = NameMgr.RenumberName(imageFileName, true);
          }
          Image image = (Image)images[i];
          image.Save(imageFileName, imageCodecInfo, erithmeticEncoderParameters);
        }
        return imageCount;
      }
    }

    private ImageFormat GetImageFormat(string fileName) {
      // https://msdn.microsoft.com/en-us/library/system.drawing.imaging.imageformat.aspx
      string ext = Path.GetExtension(fileName).TrimStart('.').ToLower();
      switch (ext) {
      case "png":
        return ImageFormat.Png;
      case "jpg":
      case "jpeg":
        return ImageFormat.Jpeg;
      case "tif":
      case "tiff":
        return ImageFormat.Tiff;
      case "gif":
        return ImageFormat.Gif;
      default:
        // An unrecognised extension still gives BMP content, but the file name is kept exactly as
        // given.
        return ImageFormat.Bmp;
      }
    }

    private EncoderParameters GetImageEncoderParameters(ImageFormat format) {
      EncoderParameters imageEncoderParameters = null;
      // https://msdn.microsoft.com/en-us/library/system.drawing.imaging.encoderparameter(v=vs.110).aspx
      if (format.Guid == ImageFormat.Jpeg.Guid) {
        // there is only one parameter needed for Jpeg: the Quality
        imageEncoderParameters = new EncoderParameters(1);
        // Encoder.Quality: long value quality level of 0 (enormously compressed, bad quality)
        //   to 100L for a JPEG format file (least compressed, best quality)
        imageEncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, 92L);
      }
      // For every format other than JPEG this returns null, and SaveImages passes that on
      // unchanged.
      return imageEncoderParameters;
    }

    private ImageCodecInfo FindCodecInfo(ImageFormat imageFormat) {
      // http://msdn.microsoft.com/en-us/library/system.drawing.imaging.imageformat(v=VS.100).aspx
      // The constructors of the ImageFormat class that don't specify a guid use memberInit
      // to initialize a static instance of ImageFormat that uses the guid of the specified format.
      Guid imageFormatGuid = imageFormat.Guid;
      // seek codec info with same format id
      foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders()) {
        // Formats are matched by GUID, and the first encoder with that format ID wins.
        if (codec.FormatID == imageFormatGuid) {
          // matching codec found
          return codec;
        }
      }
      return null;
    }

    private void SaveImagesToTiff(string fileName) {
      // Multi Frame Save 
      // http://code.msdn.microsoft.com/CSGdiPlusSimple/sourcecode?fileId=21719&pathId=2102378
      ImageCodecInfo tiffCodecInfo = FindCodecInfo(ImageFormat.Tiff);
      EncoderParameters erithmeticEncoderParameters = new EncoderParameters(1);
      EncoderParameter erithmeticEncoderParameter = null;
      try {
        // Save first page
        erithmeticEncoderParameter = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
        erithmeticEncoderParameters.Param[0] = erithmeticEncoderParameter;
        Image firstImage = (Image)images[0];
        // Saving with the MultiFrame flag writes page 1 and keeps the file open, so later SaveAdd
        // calls on firstImage append to it.
        firstImage.Save(fileName, tiffCodecInfo, erithmeticEncoderParameters);
        erithmeticEncoderParameter.Dispose();
        // Save additional pages in this conversion
        erithmeticEncoderParameter = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
        erithmeticEncoderParameters.Param[0] = erithmeticEncoderParameter;
        int imageCount = images.Count;
        // Starts at 1 because image 0 was already written as the first page.
        for (int i = 1; i < imageCount; i++) {
          Image thisImage = (Image)images[i];
          firstImage.SaveAdd(thisImage, erithmeticEncoderParameters);
        }
        erithmeticEncoderParameter.Dispose();
        // When we are done with the file, we close by setting the EncoderValue to Flush and issuing the save for the first image
        erithmeticEncoderParameter = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
        // The Flush flag, sent through SaveAdd on firstImage, ends the multi-page sequence. Pages
        // added after this would not go into the file.
        erithmeticEncoderParameters.Param[0] = erithmeticEncoderParameter;
        // Close the save sequence
        firstImage.SaveAdd(erithmeticEncoderParameters);
        // when we are done with the file, close by killing the EncoderParameter object and the encoding we used
      }
      finally {
        // Releases whichever parameter is current, which is the Flush one on success or the one in
        // use when an exception was thrown. The earlier ones were disposed inline before being
        // replaced.
        if (erithmeticEncoderParameter != null) {
          erithmeticEncoderParameter.Dispose();
        }
        erithmeticEncoderParameters.Dispose();
      }
    }

    private void SaveImagesToTiffLibTiff(string fileName) {
      // One page (directory) per image, as 8-bit RGBA rows with unassociated alpha, LZW compressed.
      using (Tiff tiff = Tiff.Open(fileName, "w")) {
        for (int page = 0; page < images.Count; page++) {
          Bitmap bitmap = (Bitmap)images[page];
          tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
          tiff.SetField(TiffTag.PAGENUMBER, page, images.Count);
          tiff.SetField(TiffTag.IMAGEWIDTH, bitmap.Width);
          tiff.SetField(TiffTag.IMAGELENGTH, bitmap.Height);
          tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
          tiff.SetField(TiffTag.SAMPLESPERPIXEL, 4);
          tiff.SetField(TiffTag.EXTRASAMPLES, 1, new short[] { (short)ExtraSample.UNASSALPHA });
          tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
          tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
          tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
          tiff.SetField(TiffTag.XRESOLUTION, bitmap.HorizontalResolution);
          tiff.SetField(TiffTag.YRESOLUTION, bitmap.VerticalResolution);
          tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
          BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
          byte[] row = new byte[bitmap.Width * 4];
          for (int y = 0; y < bitmap.Height; y++) {
            Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
            // BGRA in memory, RGBA in the file
            for (int x = 0; x < row.Length; x += 4) {
              byte blue = row[x];
              row[x] = row[x + 2];
              row[x + 2] = blue;
            }
            tiff.WriteScanline(row, y);
          }
          bitmap.UnlockBits(data);
          tiff.WriteDirectory();
        }
      }
    }

  }
}
