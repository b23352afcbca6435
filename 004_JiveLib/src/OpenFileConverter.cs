/*
 * Multi-binding converter that renders a message's attached file into a grid through the
 * OpenFileLogic stored in an ItemsControl's Tag. It returns Visible only when
 * OpenFileLogic.OpenFile reports success. The grid is cleared before each new render, so repeated
 * conversions for the same item do not stack content. When the message does not carry a viewable
 * file, or the logic or the list is missing, the grid is only emptied.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace JiveLib
{
    class OpenFileConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        //Filters -> JiveMessageDetails, back Grid, ItemsControl, External Grid, Viewport Grid
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            try
            {
                // Without exactly five values, a message and a back grid, nothing is cleared and
                // Collapsed is returned.
                if (values != null && values.Length == 5)
                {
                    JiveMessageDetails jmsg = (values[0] != null && values[0] is JiveMessageDetails) ? (values[0] as JiveMessageDetails) : null;
                    if (jmsg != null)
                    {
                        Grid gr = (values[1] != null && values[1] is Grid) ? (values[1] as Grid) : null;
                        if (gr != null)
                        {
                            System.Windows.Controls.ItemsControl list = (values[2] != null && values[2] is ItemsControl) ? (values[2] as ItemsControl) : null;
                            if (list != null)
                            {
                                OpenFileLogic imageLogic = (list.Tag != null && list.Tag is OpenFileLogic) ? (list.Tag as OpenFileLogic) : null;
                                if (imageLogic != null)
                                {
                                    // Rendering happens only when the message's fl is "Yes" and
                                    // its blViewFile flag is set; otherwise ClearGrid just empties
                                    // the grid.
                                    if (jmsg.fl == "Yes" && jmsg.blViewFile)
                                    {
                                        Grid topGrid = (values[4] != null && values[4] is Grid) ? (values[4] as Grid) : null;
                                        imageLogic.ClearGrid(gr);

                                        // The file may take 85% of the viewport grid's width, so
                                        // 400 gives 340. A width of 0, as before layout, falls
                                        // back to 250.
                                        double nGridWidth = topGrid.ActualWidth * 0.85;
                                        double nMaxWidth = (nGridWidth == 0) ? 250 : nGridWidth;

                                        if (imageLogic.OpenFile(jmsg, gr, nMaxWidth))
                                            visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        imageLogic.ClearGrid(gr);
                                    }
                                }
                                else
                                {
                                    // Without an OpenFileLogic the grid is emptied directly rather
                                    // than through ClearGrid.
                                    gr.Children.Clear();
                                }
                            }
                            else
                            {
                                gr.Children.Clear();
                            }

                        }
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
