/*
 * Builds a bordered reply area inside the XAML's BaseGrid when the control is constructed. The
 * constructor creates the shared helper, then DesignMsgReply wraps a new Grid in a Border and adds
 * it to BaseGrid, and UpdateStyle applies the StyleLibrary border brush, thickness and corner
 * radius to that Border. Failures in either step are shown in a message box only when
 * blDisplayException is on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DialogueLibrary.Logic;
using DialogueUILib;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for ReplyMessage.xaml
    /// </summary>
    public partial class ReplyMessage : UserControl
    {
        /// <summary>
        /// Column sizes for MsgSendGrd, paired by index with the unit flags in the next array;
        /// AddRowCol decides how each pair is turned into a column.
        /// </summary>
        double[] dbArrMsgSendGrdCol = new double[] { 10, 510, 10 };
        double[] dbArrMsgSendGrdColUnit = new double[] { 0, 1, 0 };

        double[] dbArrMsgSendGrdRow = new double[] { 10, 290 };
        double[] dbArrMsgSendGrdRowUnit = new double[] { 0, 1 };

        public Border MsgSendBd;
        public Grid MsgSendGrd;

        DialogueLibCommonFunction obCommonFun;

        public ReplyMessage()
        {
            InitializeComponent();

            obCommonFun = new DialogueLibCommonFunction();

            // UpdateStyle reads MsgSendBd, which DesignMsgReply creates, so this order must hold;
            // reversed, the style step would throw and only reach the catch.
            DesignMsgReply();

            UpdateStyle();
        }

        private void DesignMsgReply()
        {
            try
            {
                MsgSendBd = new Border();

                MsgSendGrd = new Grid();
                obCommonFun.AddRowCol(dbArrMsgSendGrdCol, dbArrMsgSendGrdColUnit, 1, MsgSendGrd, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbArrMsgSendGrdRow, dbArrMsgSendGrdRowUnit, 0, MsgSendGrd, DialogueLibCommonStaticData.intPercent);

                MsgSendBd.Child = MsgSendGrd;

                // BaseGrid comes from the XAML, so this works only after InitializeComponent has
                // run.
                BaseGrid.Children.Add(MsgSendBd);
                
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DesignMsgReply");
            }
        }

        private void UpdateStyle()
        {
            try
            {
                StyleLibrary _objLibrary = StyleLibrary.Instance();

                MsgSendBd.BorderBrush = _objLibrary.scbAppMainBodr;
                MsgSendBd.BorderThickness = _objLibrary.BdThickness1;
                MsgSendBd.CornerRadius = _objLibrary.BdCornorRadius;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyle");
            }
        }
    }
}
