using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DialogueVisualPanel;
using VisualPanel;

namespace DialogueUILib.Assets
{
    /// <summary>
    /// The row of actions (Back, View, Edit, Approve, Delete, ...) a list shows for its selected items.
    /// evtSelected gives the chosen VisualPanelData (or DialogueVisualPanelData) as sender.
    /// </summary>
    public class ActionMenu : UserControl
    {
        public event EventHandler evtSelected;

        /// <summary>The panel that holds the actions.</summary>
        public StackPanel TheObject;

        public ActionMenu()
        {
            TheObject = new StackPanel() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            Content = TheObject;
        }

        /// <summary>
        /// Shows one button per action; blShowName shows the action's name beside its image.
        /// </summary>
        public void DisplayActionMenu(List<VisualPanelData> lstActions, bool blShowName = true)
        {
            DisplayActions(lstActions.Select(a => Tuple.Create((object)a, a.strName, a.strImagePath)), blShowName);
        }

        /// <summary>
        /// The same for DialogueVisualPanelData actions (evtSelected's sender is then the DialogueVisualPanelData).
        /// </summary>
        public void DisplayActionMenu(List<DialogueVisualPanelData> lstActions, bool blShowName = true)
        {
            DisplayActions(lstActions.Select(a => Tuple.Create((object)a, a.strName, a.strImagePath)), blShowName);
        }

        private void DisplayActions(IEnumerable<Tuple<object, string, string>> lstActions, bool blShowName)
        {
            try
            {
                StyleLibrary obStyle = StyleLibrary.Instance();
                TheObject.Children.Clear();
                foreach (Tuple<object, string, string> obAction in lstActions)
                {
                    StackPanel obItem = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 12, 0), Cursor = Cursors.Hand, Tag = obAction.Item1, Background = Brushes.Transparent, ToolTip = obAction.Item2 };
                    Image obImg = new Image() { Width = 20, Height = 20, VerticalAlignment = VerticalAlignment.Center };
                    try
                    {
                        if (!string.IsNullOrEmpty(obAction.Item3))
                            obImg.Source = new BitmapImage(new Uri(obAction.Item3, UriKind.RelativeOrAbsolute));
                    }
                    catch (Exception) { }
                    obItem.Children.Add(obImg);
                    if (blShowName)
                        obItem.Children.Add(new TextBlock() { Text = obAction.Item2, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, FontFamily = obStyle.ffApp, FontSize = obStyle.dbMetaFontSize, Foreground = obStyle.scbTextColor });
                    obItem.MouseLeftButtonUp += Item_MouseLeftButtonUp;
                    TheObject.Children.Add(obItem);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (evtSelected != null)
                evtSelected(((FrameworkElement)sender).Tag, null);
        }
    }
}
