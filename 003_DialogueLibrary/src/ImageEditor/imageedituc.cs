using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Drawing ;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging ;
using System.IO;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
namespace ImageEditor
{
    /// <summary>
    /// Interaction logic for ImageEditUC.xaml
    /// </summary>
    public partial class ImageEditUC : UserControl
    {
        #region Class variable declaration
        string strTempFolder;
        string strOrignalFolder;
        string strFeatures;
        string strValues;
        string strFilePath;
        string strFileName;
        /// <summary>
        /// Both paths stay empty until Loaded finds the source file. Until then rotate and flip
        /// calls fail inside FlipRotateImage and are only logged.
        /// </summary>
        string strTempFilePath = string.Empty;
        string strOrignalFilePath = string.Empty;
        /// <summary>
        /// Quarter turns clockwise, from 0 to 3. This matches the rotation part of RotateFlipType.
        /// </summary>
        int intRotate = 0;
        int intFlipHValue = 0;
        int intFlipVValue = 0;
        int intAutoResize = 0;
        RotateFlipImageLib obRotateFilp;
        /// <summary>
        /// Raised with a null sender by Ok, and with a TextBlock (Text = file name, Tag = temp
        /// path) by Save.
        /// </summary>
        public event EventHandler evtSelectNewFile;
        public event EventHandler evtSelectOldFile;
        /// <summary>
        /// When false, every handler swallows its exception silently.
        /// </summary>
        bool blDisplayException = false;      
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tempFolder">Temporary folder path to save changes</param>
        /// <param name="orignalFolder">Orignal image folder</param>
        /// <param name="filePath">Orignal file path</param>
        /// <param name="fileName">File name- with extention</param>
        /// <param name="features">Features added in the user control, "rotate,fliphor,flipver"
        /// rotate --> To rotate the image plus 90 degree clickwise on each click(max 360)
        /// fliphor --> To change the current viewing angle horizontally
        /// flipver --> To change the current viewing angle vertically
        /// </param>
        /// <param name="values">Extra a feature value, as "AutoResize=300"</param>
        /// <param name="displayException">Display error/information message</param>
        public ImageEditUC( string tempFolder, string orignalFolder,
                            string filePath, string fileName, string features,
                            string values, bool displayException)
        {
            InitializeComponent();
            strTempFolder = tempFolder;
            strOrignalFolder = orignalFolder;
            strFilePath = filePath;
            strFileName = fileName;
            strFeatures = features;
            strValues = values;
            blDisplayException = displayException;           
            obRotateFilp = new RotateFlipImageLib();
        }

        /// <summary>
        /// Calculate the rotate value when filp applied
        /// </summary>
        /// <returns>New rotate value</returns>
        private int RotateValue()
        {
            // Combines the rotation and both flips into one RotateFlipType value from 0 to 7. Only
            // whether each flip field is zero matters; their stored values 4 and 6 are never
            // added.
            int intRotateResult = 0;
            if (intFlipVValue != 0 && intFlipHValue != 0)
            {
                // Both flips together equal a 180° turn, so two quarter turns are added. For
                // example, 1 becomes 3 (Rotate270FlipNone).
                intRotateResult = intRotate == 0 ? 2 : intRotate == 1 ? 3 : intRotate == 2 ? 0 : 1;
            }
            else if (intFlipVValue != 0 && intFlipHValue == 0)
            {
                // A vertical flip equals a horizontal flip after a 180° turn. So 0 gives 6
                // (Rotate180FlipX) and 1 gives 7.
                intRotateResult = intRotate == 0 ? 6 : intRotate == 1 ? 7 : intRotate == 2 ? 4 : 5;
            }
            else if (intFlipVValue == 0 && intFlipHValue != 0)
            {
                // A horizontal flip is 4 plus the quarter turns. For example, intRotate 2 gives 6
                // (Rotate180FlipX).
                intRotateResult = intRotate == 0 ? 4 : intRotate == 1 ? 5 : intRotate == 2 ? 6 : 7;
            }
            else
                intRotateResult = intRotate;
            return intRotateResult;
        }

        #region Events
        /// <summary>
        /// Event for edit button, To enable the menu to do editing options
        /// Only available if rotate or fliph or flipv added
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FirstMenuStack.Visibility = System.Windows.Visibility.Hidden;
                SecondMenuStack.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "EditImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Event for Ok button, To accept the file as it is
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtSelectNewFile != null)
                {
                    // A null sender tells handlers to accept the image unchanged, with no edited
                    // path.
                    evtSelectNewFile(null, null);
                }
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "OkImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Event for cancel button, To disable edit menu and enable file select menu
        /// With orignal file path
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtSelectOldFile != null)
                {
                    evtSelectOldFile(null, null);
                }
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "CancelImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Event for vertical flip
        /// Temp file will be updated with new image adjustments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlipVerticalImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Toggles between 0 and 6. Each click re-renders from the original file, so the
                // state fields alone decide the result.
                intFlipVValue = intFlipVValue == 0 ? 6 : 0;
                int intRV = RotateValue();
                MainImg.Source = obRotateFilp.FlipRotateImage(intRV == 8 ? 4 : intRV > 7 ? 5 : intRV, strOrignalFilePath, strTempFilePath);
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "FlipVerticalImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Event for horizontal flip
        /// Temp file will be updated with new image adjustments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlipHorizontalImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Toggles between 0 and 4.
                intFlipHValue = intFlipHValue == 0 ? 4 : 0;
                int intRV = RotateValue();
                MainImg.Source = obRotateFilp.FlipRotateImage(intRV, strOrignalFilePath, strTempFilePath);
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "FlipHorizontalImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Main image open and load menu
        /// Create temp and orignal copy image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both folders are wiped and recreated on every load. This matters because
                // File.Copy below does not overwrite and would throw if a copy from a previous
                // session were left.
                if (!Directory.Exists(strTempFolder))
                {
                    Directory.CreateDirectory(strTempFolder);
                }
                else
                {
                    Directory.Delete(strTempFolder, true);
                    Directory.CreateDirectory(strTempFolder);
                }

                if (!Directory.Exists(strOrignalFolder))
                {
                    Directory.CreateDirectory(strOrignalFolder);
                }
                else
                {
                    Directory.Delete(strOrignalFolder, true);
                    Directory.CreateDirectory(strOrignalFolder);
                }
                // Runs before the file check, so the feature grids show even when the source file
                // is missing.
                FeatureUpdatetion(strFeatures, strValues);
                if (strFilePath != null && File.Exists(strFilePath))
                {
                    // Folder and file name are joined by plain concatenation, so both folders must
                    // end with a path separator.
                    strTempFilePath = strTempFolder + strFileName;
                    strOrignalFilePath = strOrignalFolder + strFileName;
                    File.Copy(strFilePath, strTempFilePath);
                    // The temp copy receives every edit; the original copy stays untouched as the
                    // source that each edit starts from.
                    File.Copy(strFilePath, strOrignalFilePath);
                    BitmapImage biImg = new BitmapImage();
                    biImg.BeginInit();
                    // OnLoad loads the file fully and then releases it, so FlipRotateImage can
                    // reopen it and the next load can delete the folder.
                    biImg.CacheOption = BitmapCacheOption.OnLoad;
                    biImg.UriSource = new Uri(strOrignalFilePath, UriKind.Absolute);
                    biImg.EndInit();
                    MainImg.Source = biImg;
                }
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "UserControl_Loaded");
                }
            }
        }

        /// <summary>
        /// Enable the UI using selected  features 
        /// </summary>
        /// <param name="feature">Featue name as string</param>
        /// <param name="featureValue">Values for feature</param>
        private void FeatureUpdatetion(string feature, string featureValue)
        {
            try
            {
                // Feature names are matched exactly and case-sensitively, with no trimming.
                // "rotate, fliphor" therefore leaves the horizontal flip hidden. Unknown names are
                // ignored.
                string[] strFeatures = feature.Split(new Char[] { ',' });

                for (int i = 0; i < strFeatures.Length; i++)
                {

                    switch (strFeatures[i])
                    {
                        case "rotate":
                            RotationGrid.Visibility = System.Windows.Visibility.Visible;
                            break;
                        case "fliphor":
                            FlipHorizontalGrid.Visibility = System.Windows.Visibility.Visible;
                            break;
                        case "flipver":
                            FlipVerticalGrid.Visibility = System.Windows.Visibility.Visible;
                            break;

                    }
                }

                // "none" skips value parsing. Otherwise the format is comma-separated key=value
                // pairs, such as "AutoResize=300".
                if (featureValue != "none")
                {
                    intAutoResize = 0;
                    string[] strValues = featureValue.Split(new Char[] { ',' });
                    for (int i = 0; i < strValues.Length; i++)
                    {
                        string[] strVal = strValues[i].Split(new Char[] { '=' });
                        if (strVal.Length == 2)
                        {
                            switch (strVal[0])
                            {
                                case "AutoResize":
                                    // A non-numeric value throws and is swallowed by the catch
                                    // below. Grids already shown stay visible, and intAutoResize
                                    // keeps its last parsed value. A null feature string likewise
                                    // leaves every grid hidden.
                                    intAutoResize = int.Parse(strVal[1]);
                                    break;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Rotate with 90 degree, on each click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotationImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Cycles 0, 1, 2, 3, 0, one clockwise quarter turn per click.
                intRotate = intRotate <= 2 ? intRotate + 1 : 0;
                int intRV = RotateValue();
                MainImg.Source = obRotateFilp.FlipRotateImage(intRV, strOrignalFilePath, strTempFilePath);
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "RotationImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Save button event for edited image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock obTextBlock = new TextBlock();
                obTextBlock.Text = strFileName;
                // Handlers read the edited file's location from Tag.
                obTextBlock.Tag = strTempFilePath;
                if (evtSelectNewFile != null)
                {
                    evtSelectNewFile(obTextBlock, null);
                }
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "SaveImg_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// No button event. To use orignal image on semantic editing for templates with placement image. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtSelectOldFile != null)
                {
                    // Behaves the same as Cancel: handlers receive null and keep the original
                    // file.
                    evtSelectOldFile(null, null);
                }
            }
            catch (Exception ex)
            {
                if (blDisplayException)
                {
                    MessageBox.Show(ex.Message, "NoImg_MouseLeftButtonDown");
                }
            }
        } 
        #endregion
    }
    /// <summary>
    /// Image helper methods for Resize
    /// </summary>
    class ResizeImageLib
    {
        /// <summary>
        /// Image editor support method. To resize iamge dynamically with the given value
        /// </summary>
        /// <param name="intFlip">Rotate value to be applied</param>
        /// <param name="strOrignalFilePath">Orignal file path</param>
        /// <param name="strTempFilePath">Temp file path</param>
        /// <param name="intResizeHeight">Max height need to be fit</param>
        /// <param name="intResizeWidth">Max width need to be fit</param>
        /// <param name="blFlipRequired">Rotation required to change the image view in temp file</param>
        /// <returns></returns>
        public BitmapImage Resize(int intFlip, string strOrignalFilePath,
                                  string strTempFilePath, int intResizeHeight, int intResizeWidth, bool blFlipRequired)
        {
            // On failure the exception only reaches the console, and the caller still gets a
            // BitmapImage rather than null.
            BitmapImage biImg = new BitmapImage();
            try
            {
                Bitmap orignalBmp;
                // Copying into a new Bitmap lets the file handle held by Image.FromFile close, so
                // the original file is not kept locked.
                using (Image imgFile = Image.FromFile(strOrignalFilePath))
                    orignalBmp = new Bitmap(imgFile);
                // When blFlipRequired is false, intFlip is ignored.
                if (blFlipRequired)
                    orignalBmp.RotateFlip((RotateFlipType)intFlip);
                int intWidth = orignalBmp.Width;
                int intHeight = orignalBmp.Height;
                Size obSize = CalculateScaleHeightAndWidth(intHeight, intWidth, intResizeHeight, intResizeWidth);

                Bitmap resizedImage = ResizeImage(orignalBmp, obSize);

                resizedImage.Save(strTempFilePath);
                using (System.IO.MemoryStream memByteImg = new System.IO.MemoryStream())
                {
                    // The PNG bytes are decoded with OnLoad during EndInit, so the stream can be
                    // disposed when the using block ends. Freeze makes the image read-only and
                    // usable from other threads.
                    resizedImage.Save(memByteImg, ImageFormat.Png);
                    memByteImg.Position = 0;

                    biImg.BeginInit();
                    biImg.CacheOption = BitmapCacheOption.OnLoad;
                    biImg.StreamSource = memByteImg;
                    biImg.EndInit();
                    biImg.Freeze();
                }
                DeleteObject(orignalBmp.GetHbitmap());
                DeleteObject(resizedImage.GetHbitmap());
                resizedImage.Dispose();
                orignalBmp.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return biImg;
        }

        /// <summary>
        /// Resize the image and save to the orignal
        /// This will resize and save the image again, if you are using orignal file as the source then it will continue reduces
        /// Not a image detoriation, source has to be without resize option
        /// Make biggest image without resize and appply the resize option
        /// </summary>
        /// <param name="strOrignalFilePath"></param>
        /// <param name="intResizeHeight">Max height need to be fit</param>
        /// <param name="intResizeWidth">Max width need to be fit</param>
        /// <param name="isPngImage">Format to use to save</param>
        public void Resize(string strOrignalFilePath, int intResizeHeight, int intResizeWidth, bool isPngImage)
        {
            // Overwrites the source file in place. Repeated JPEG saves lose a little quality each
            // time, but the size settles once the image fits the bounds.
            BitmapImage biImg = new BitmapImage();
            try
            {
                Bitmap resizedImage;
                // The source must be disposed before Save writes to the same path, because GDI+
                // keeps a file loaded with FromFile locked.
                using (Image orignalBmp = Image.FromFile(strOrignalFilePath))
                {
                    int intWidth = orignalBmp.Width;
                    int intHeight = orignalBmp.Height;
                    Size obSize = CalculateScaleHeightAndWidth(intHeight, intWidth, intResizeHeight, intResizeWidth);
                    resizedImage = new Bitmap(orignalBmp, obSize);
                };
                resizedImage.Save(strOrignalFilePath, isPngImage ? ImageFormat.Png : ImageFormat.Jpeg);
                resizedImage.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Resize actual image in GDI, only as suppport method for resize 
        /// </summary>
        /// <param name="imgToResize">Image to resize</param>
        /// <param name="size">New size required</param>
        /// <returns>New resized image</returns>
        public Bitmap ResizeImage(Bitmap imgToResize, Size size)
        {
            try
            {
                // Stretches the whole source to the target size. Bicubic interpolation limits
                // aliasing when shrinking.
                Bitmap b = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage((Image)b))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
                }
                return b;
            }
            catch
            {
                // On any failure the input bitmap itself is returned, so the result can be the
                // same object as imgToResize. A zero size from the fit calculation ends up here.
                return imgToResize;
            }
        }

        /// <summary>
        /// Calculate the size that fits within the expected height and width, keeping the aspect ratio
        /// </summary>
        /// <param name="intImageHeight">Original height</param>
        /// <param name="intImageWidth">Original width</param>
        /// <param name="intScaleHeight">Expected height</param>
        /// <param name="intScaleWidth">expected width</param>

        private Size CalculateScaleHeightAndWidth(double intImageHeight, double intImageWidth, double intScaleHeight, double intScaleWidth)
        {
            Size returnSize = new Size();
            try
            {
                // Only shrinks, never enlarges; an image within both bounds keeps its size.
                if (intImageHeight > intScaleHeight || intImageWidth > intScaleWidth)
                {
                    double heightRatio = intScaleHeight / intImageHeight;
                    double widthRatio = intScaleWidth / intImageWidth;
                    // The smaller ratio makes both sides fit. For example, 4000×3000 into 300×300
                    // gives ratios 0.1 and 0.075, so 0.075 and a result of 300×225.
                    double ratio = Math.Min(heightRatio, widthRatio);
                    double intTruncHeight = intImageHeight * ratio;
                    double intTruncWidth = intImageWidth * ratio;
                    // The casts truncate. For example, a 1000×1 image fitted into 100×100 gives a
                    // height of 0.1, which becomes 0.
                    returnSize.Width = (int)intTruncWidth;
                    returnSize.Height = (int)intTruncHeight;
                }
                else
                {
                    returnSize.Height = (int)intImageHeight;
                    returnSize.Width = (int)intImageWidth;
                }
            }
            catch (Exception)
            {
            }
            return returnSize;

        }

        /// <summary>
        /// Frees a GDI object handle. The garbage collector does not release an HBITMAP returned by
        /// GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }

    /// <summary>
    /// Image helper method for roate and filp
    /// </summary>
    class RotateFlipImageLib
    {
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// To rotate or/and flip image. 
        /// </summary>
        /// <param name="intFlip">Rotate value to be applied</param>
        /// <param name="strOrignalFilePath">Orignal file path</param>
        /// <param name="strTempFilePath">Temp file path</param>
        /// <returns>Balked image rotated and filipped</returns>
        public BitmapImage FlipRotateImage(int intFlip, string strOrignalFilePath, string strTempFilePath)
        {
            BitmapImage biImg = new BitmapImage();
            try
            {
                Bitmap orignalBmp;
                // Copying into a new Bitmap releases the file handle that Image.FromFile holds, so
                // the original is not left locked.
                using (Image imgFile = Image.FromFile(strOrignalFilePath))
                    orignalBmp = new Bitmap(imgFile);
                orignalBmp.RotateFlip((RotateFlipType)intFlip);
                orignalBmp.Save(strTempFilePath);
                using (System.IO.MemoryStream memByteImg = new System.IO.MemoryStream())
                {
                    // The image is written as PNG whatever the source format. OnLoad plus Freeze
                    // lets the memory stream be disposed and the image be shared across threads.
                    orignalBmp.Save(memByteImg, ImageFormat.Png);
                    memByteImg.Position = 0;

                    biImg.BeginInit();
                    biImg.CacheOption = BitmapCacheOption.OnLoad;
                    biImg.StreamSource = memByteImg;
                    biImg.EndInit();
                    biImg.Freeze();
                }
                DeleteObject(orignalBmp.GetHbitmap());
                orignalBmp.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            // On failure the exception only reaches the console, and the caller still receives a
            // BitmapImage, not null.
            return biImg;
        }
    } 
     
}
