using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalveLio.Logic;

namespace TimeLibrary1.Library.Logic
{
    /// <summary>
    /// Helpers the time screens share.
    /// </summary>
    public class TimeCommonFunction
    {
        private static TimeCommonFunction obInstance = null;

        public static TimeCommonFunction GetInstance()
        {
            if (obInstance == null)
                obInstance = new TimeCommonFunction();
            return obInstance;
        }

        /// <summary>
        /// The internet state the program keeps in the queue (0 = offline).
        /// </summary>
        public int GetInternetValue()
        {
            return ClsQueueLogic.getIntInternet();
        }

        /// <summary>
        /// Adds rows (intType 0) or columns (intType 1); unit 0 = auto, 1 = pixel, 3 = star.
        /// </summary>
        public void AddRowCol(double[] dbArrSize, double[] dbArrUnit, int intType, Grid obGrid, int intStart)
        {
            try
            {
                for (int i = intStart; i < dbArrSize.Length; i++)
                {
                    GridLength obLength = dbArrUnit[i] == 0 ? GridLength.Auto : new GridLength(dbArrSize[i], dbArrUnit[i] == 1 ? GridUnitType.Pixel : GridUnitType.Star);
                    if (intType == 0)
                        obGrid.RowDefinitions.Add(new RowDefinition() { Height = obLength });
                    else
                        obGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = obLength });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets an image of TimeCommonStaticData.strImagePath to the Image.
        /// </summary>
        public void ChangeImage(string strImageName, Image img)
        {
            try
            {
                img.Source = new BitmapImage(new Uri(TimeCommonStaticData.strImagePath + strImageName, UriKind.Absolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
