/*
 * VisualListProvider owns the ObservableCollection that the list control binds to.
 * GetCollectionOfData either adopts the caller's collection or creates a new one, and can append
 * generated rows. The add, insert and remove methods edit that same collection, so a bound view
 * updates without rebinding. DropArgs and ContextMenuData are property carriers for drop events
 * and menu entries.
 */
namespace VisualList
{
    using System;
    using System.Collections.ObjectModel;
    using VisualPanel;

    public class VisualListProvider
    {
        /// <summary>
        /// When true, the UI handlers rethrow the exceptions they catch. Otherwise those exceptions
        /// are swallowed.
        /// </summary>
        internal static bool blDisplayEx = false;
        public static int intVisualListInternet = 1;
        public enum strListType { Menu, Conversation, GroupMember, Notes, Cases, Tasks, None };
        /// <summary>
        /// A pack URI prefix pointing at the Images folder in this assembly's resources.
        /// </summary>
        public string strImagePath = "pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/";
        public string strImage = "C:\\Users\\demo\\Downloads\\";
        /// <summary>
        /// Stays null until the first add, insert or GetCollectionOfData call creates or adopts a
        /// collection.
        /// </summary>
        public ObservableCollection<VisualPanelData> list = null;
        public VisualListProvider()
        {
        }

        /// <summary>
        /// Creates the collection on first use and appends a new item at the end.
        /// </summary>
        public void AddData(string strName, string strId, string strPath, string strNumber,string strMeta, bool blBold)
        {
            if (list == null)
            {
                list = new ObservableCollection<VisualPanelData>();
            }

            VisualPanelData user = new VisualPanelData() { strId = strId,strName = strName, strImagePath = strPath, strMessageCounter = strNumber,strMeta = strMeta,
                blBold = blBold };
            list.Add(user);
        }
        /// <summary>
        /// The index must lie between 0 and Count inclusive, or ObservableCollection.Insert throws
        /// ArgumentOutOfRangeException, which is not caught here or in the UI wrapper.
        /// </summary>
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            if (list == null)
            {
                list = new ObservableCollection<VisualPanelData>();
            }

            VisualPanelData user = new VisualPanelData() { strId = strId,strName = strName, strImagePath = strPath, strMessageCounter = strNumber };
            list.Insert(index, user);
        }
        /// <summary>
        /// Removes only the first item whose strId matches, and does nothing when there is no
        /// match.
        /// </summary>
        public void RemoveData(string strId)
        {
            try
            {
                if (list != null && list.Count > 0)
                {
                    VisualPanelData obVisualPanelData = null;
                    foreach (VisualPanelData obVPD in list)
                    {
                        if (obVPD.strId == strId)
                        {
                            obVisualPanelData = obVPD;
                            break;
                        }
                    }

                    if (obVisualPanelData != null)
                    {
                        list.Remove(obVisualPanelData);
                    }
                }
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void InsertData(int index, VisualPanelData data)
        {
            if (list == null)
            {
                list = new ObservableCollection<VisualPanelData>();
            }
            list.Insert(index, data);
        }
        /// <summary>
        /// A linear scan compares strId values with string equality, which is ordinal and treats
        /// two nulls as equal. A duplicate is skipped silently.
        /// </summary>
        public void InsertUniqueData(int index, VisualPanelData data)
        {
            if (list == null)
            {
                list = new ObservableCollection<VisualPanelData>();
            }
            bool blAdd = true;
            foreach (VisualPanelData vpData in list)
            {
                if(vpData.strId == data.strId)
                {
                    blAdd = false;
                    break;
                }
            }
            if(blAdd)
            list.Insert(index, data);
            
        }

        /// <summary>
        /// The caller's collection is kept by reference. With blDummyData, 1000 bold rows are
        /// appended after any existing items. For example, with strDummy "Note" the first row gets
        /// the name "1Note" and the id "1", and its meta repeats one sentence four times.
        /// </summary>
        public ObservableCollection<VisualPanelData> GetCollectionOfData(ObservableCollection<VisualPanelData> obcVisualListData, bool blDummyData = false, string strDummy = "")
        {
            if(obcVisualListData == null)
            {
                list = new ObservableCollection<VisualPanelData>();
            }
            else
            {
                list = obcVisualListData;
            }
           
            if (blDummyData)
            {
                for (int intIndex = 0; intIndex < 1000; intIndex++)
                {
                    AddData((intIndex + 1).ToString() + strDummy, (intIndex + 1).ToString(), "","", " This is a " + strDummy + " and Id is " + (intIndex + 1).ToString() + " This is a " + strDummy + " and Id is " + (intIndex + 1).ToString() + " This is a " + strDummy + " and Id is " + (intIndex + 1).ToString()+ " This is a " + strDummy + " and Id is " + (intIndex + 1).ToString(), true);
                }
            }
         

            return list;
        }
    }

    /// <summary>
    /// Event data for the drop events, holding the list type and the item involved.
    /// </summary>
    public class DropArgs : EventArgs
    {
        public VisualListProvider.strListType obStrListType { get; set; }
        public VisualPanelData obNoteData { get; set; }
    }

    /// <summary>
    /// A menu entry for the list control. id becomes the MenuItem's Name and name becomes its
    /// Header.
    /// </summary>
    public class ContextMenuData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string replacename { get; set; }
        public bool blInternetEnable { get; set; }

        public bool blReplaceEnable { get; set; }



        public ContextMenuData(string id, string name, string replacename, bool blIntenetEnable, bool blReplaceEnable)
        {
            this.id = id;
            this.name = name;
            this.replacename = replacename;
            this.blInternetEnable = blIntenetEnable;
            this.blReplaceEnable = blReplaceEnable;

        }
    }
}
