/*
 * Multi-binding converter that returns Visible or Collapsed for an EditTime control; in its
 * three-value form it also moves that control into a host Grid while converting. Three values mean
 * host Grid, EditTime control and a selected flag. Two values mean EditTime control and flag, and
 * only the visibility is worked out, with no Grid changes. A null array, any other count, and any
 * exception all yield Collapsed.
 */
using System;
using System.Linq;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TimeLibrary1.Library.Logic;

namespace TimeVisualList1.Library
{
    class LoadZerothItem : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility ob = Visibility.Collapsed;
            try
            {
                if (values != null)
                {
                    if (values.Length == 3)
                    {
                        // A missing or non-bool flag counts as not selected, so the host Grid is
                        // emptied in the else branch below.
                        bool isSelectedPanel = (values[2] != null && values[2] is bool) ? (bool)values[2] : false;
                        Grid obGrid = (values[0] != null && values[0] is Grid) ? (values[0] as Grid) : null;
                        if (isSelectedPanel)
                        {
                            if (obGrid != null)
                            {
                                TimeLibrary1.EditTime obEditControl = (values[1] != null && values[1] is TimeLibrary1.EditTime) ? (values[1] as TimeLibrary1.EditTime) : null;
                                // In WPF an element can have only one parent, so the control is
                                // detached first by clearing every child of its current Grid.
                                // Adding it to obGrid while it is still attached would throw and
                                // leave the result Collapsed.
                                if (obEditControl != null)
                                {
                                    //Remove the Reference from parent
                                    if (obEditControl.Parent != null && obEditControl.Parent is Grid)
                                    {
                                        ((Grid)obEditControl.Parent).Children.Clear();
                                    }

                                    // Clearing before the Tag check means a selected panel whose
                                    // control has no usable Tag ends up with an empty host Grid.
                                    obGrid.Children.Clear();
                                    // The control is shown only when Tag is a string other than
                                    // "0" or "none". For example, Tag "5" gives Visible, but the
                                    // integer 5 gives Collapsed because it is not a string.
                                    if (obEditControl.Tag != null && obEditControl.Tag is string && obEditControl.Tag.ToString() != "0" && obEditControl.Tag.ToString() != "none")
                                    {
                                        obGrid.Children.Add(obEditControl);
                                        ob = Visibility.Visible;
                                    }
                                }
                                else
                                {
                                    // A selected panel with no EditTime in the second slot still
                                    // has its Grid emptied.
                                    obGrid.Children.Clear();
                                }
                            }
                        }
                        else
                        {
                            // When the panel is not selected, any control it was hosting is
                            // removed.
                            if (obGrid != null)
                                obGrid.Children.Clear();
                        }

                    }
                    else if (values.Length == 2)
                    {
                        // Two-value form: same flag and Tag rules as above, but the visual tree is
                        // left untouched.
                        bool isSelectedPanel= (values[1] != null && values[1] is bool) ? (bool)values[1] : false;
                        if (isSelectedPanel)
                        {
                            TimeLibrary1.EditTime obEditControl = (values[0] != null && values[0] is TimeLibrary1.EditTime) ? values[0] as TimeLibrary1.EditTime : null;
                            if (obEditControl != null)
                            {
                                if (obEditControl.Tag != null && obEditControl.Tag is string && obEditControl.Tag.ToString() != "0" && obEditControl.Tag.ToString() != "none")
                                {
                                    ob = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, and the Collapsed default is returned.
                Console.WriteLine(ex.StackTrace);
            }
            return ob;
        }

        /// <summary>
        /// No reverse conversion is provided.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
