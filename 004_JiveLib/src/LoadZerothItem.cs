/*
 * Multi-binding converter that shows a grid only for the zeroth item when that item has an
 * OpenFileLogic attached, and otherwise empties the grid. Besides returning Visible or Collapsed,
 * it works by side effect: it clears the children of the grid passed as the first value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace JiveLib
{
    class LoadZerothItem : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        //Filters -> (Grid) First Grid, (OpenFileLogic) List, (bool) Is Zeroth Item (Default : false)
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            try
            {
                // With any other count the grid is left untouched and Collapsed is returned.
                if (values != null && values.Length == 3)
                {
                    bool blIsZeroth = (values[2] != null && values[2] is bool) ? (bool)values[2] : false;
                    Grid topGrid = (values[0] != null && values[0] is Grid) ? (values[0] as Grid) : null;

                    // Only a zeroth item with both a grid and an OpenFileLogic becomes Visible and
                    // keeps its children. A zeroth item without the logic, or any non-zeroth item,
                    // has its grid's children removed.
                    if (blIsZeroth)
                    {
                        if (topGrid != null)
                        {
                            OpenFileLogic list = (values[1] != null && values[1] is OpenFileLogic) ? (values[1] as OpenFileLogic) : null;
                            if(list!=null)
                            {
                                visibility = Visibility.Visible;
                            }
                            else
                            {
                                topGrid.Children.Clear();
                            }
                        }
                    }
                    else
                    {
                        if (topGrid != null)
                            topGrid.Children.Clear();
                    }
                }

            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);
            }
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
