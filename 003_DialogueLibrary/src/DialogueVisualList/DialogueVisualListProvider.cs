using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace DialogueVisualList
{
    /// <summary>
    /// Holds one shared collection of panel data. Every add, insert and lookup goes through the
    /// list field.
    /// </summary>
    public class DialogueVisualListProvider
    {
        /// <summary> Represents path of image data stored in Dialogue DLL</summary>
        public string strImagePath = @"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/";

        /// <summary> Represents path of image stored in System</summary>
        public string strImage = @"C:\Users\sampleuser\Downloads\";

        /// <summary> For display of extra details just beside visual panel</summary>
        internal static bool blDisplayEx = false;

        //Integer for internet link value. For me it is 1.
        public static int intVisualListInternet = 1;

        /// <summary> Types of List</summary>
        public enum strListType
        {
            /// <summary>
            /// Members have no explicit values. Adding a member above None shifts the numbers of
            /// the later members.
            /// </summary>
            Community,
            Conversation,
            Topics,
            GroupMember,
            Notes,
            Cases,
            Tasks,
            None
        }

        /// <summary> ObservableCollection containing all the data entered through top visual panel.</summary>
        public ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> list = null;

        /// <summary> Creates a ListProvider object.</summary>
        public DialogueVisualListProvider()
        {
        }

        /// <summary> Add data to ObservableCollection </summary>
        /// <param name="strName"> Name of Item to add </param>
        /// <param name="strId"> Id of Item to add </param>
        /// <param name="strPath"> Image path of Item to add </param>
        /// <param name="strNumber"> MessageCounter of Item to add </param>
        /// <param name="strMeta"> Meta of Item to add </param>
        /// <param name="blBold"> Weight of Item \<bool\> to add </param>
        public void AddData(string strName, string strId, string strPath, string strNumber, string strMeta, bool blBold)
        {
            // Any caller may come first, so each add or insert creates the collection on first
            // use.
            if (list == null)
            {
                list = new ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData>();
            }
            DialogueVisualPanel.DialogueVisualPanelData data = new DialogueVisualPanel.DialogueVisualPanelData()
            {
                strId = strId,
                strName = strName,
                strImagePath = strPath,
                strMessageCounter = strNumber,
                strMeta = strMeta,
                blBold = blBold
            };
            // Items are appended in call order. Duplicate ids are accepted.
            list.Add(data);
        }

        /// <summary> Insert data to ObservableCollection at index provided</summary>
        /// <param name="index"> provide index at where to insert in list </param>
        /// <param name="strName"> Name of Item to INSERT </param>
        /// <param name="strId"> Id of Item to INSERT </param>
        /// <param name="strPath"> Image path of Item to INSERT </param>
        /// <param name="strNumber"> MessageCounter of Item to INSERT </param>
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            // This overload leaves strMeta and blBold at their defaults.
            if (list == null)
            {
                list = new ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData>();
            }
            DialogueVisualPanel.DialogueVisualPanelData data = new DialogueVisualPanel.DialogueVisualPanelData()
            {
                strId = strId,
                strName = strName,
                strImagePath = strPath,
                strMessageCounter = strNumber,
            };
            // Index must be between 0 and Count inclusive, or Insert throws
            // ArgumentOutOfRangeException.
            list.Insert(index, data);
        }

        /// <summary> Insert data to ObservableCollection at index provided when DialogueVisualPanelData is given</summary>
        /// <param name="index"> provide index at where to insert in list </param>
        /// <param name="data"> Provides DialogueVisualPanelData object</param>
        public void InsertData(int index, DialogueVisualPanel.DialogueVisualPanelData data)
        {
            if (list == null)
            {
                list = new ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData>();
            }
            list.Insert(index, data);
        }

        ///<summary>Function to get collection from ObservableCollection of DialogueVisualPanelData.</summary>
        /// <param name="obcVisualListData"> List of data to be displayed on the top Visual Panel </param>
        /// <param name="blDummyData"> Whether dummy data is to be added </param>
        /// <param name="strDummy"> Text used for the dummy data </param>
        /// <returns>Observable Collection of visual list data to populate in the panel</returns>
        public ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> GetCollectionOfData(ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> obcVisualListData, bool blDummyData = false, string strDummy = "")
        {
            // A null argument starts an empty collection. Otherwise the caller's own collection
            // becomes list, so later adds change the caller's object.
            if (obcVisualListData == null)
            {
                list = new ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData>();
            }
            else
            {
                list = obcVisualListData;
            }

            //Added for dummy data insertion.
            if (blDummyData)
            {
                // Appends 1000 items after any existing ones. With strDummy "Note", the first item
                // has id "1", name "1Note", and a meta sentence repeated four times.
                for (int i = 0; i < 1000; i++)
                {
                    AddData((i + 1) + strDummy, (i + 1).ToString(), "", "", " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString(), true);
                }
            }
            // Returns the same reference now held in list.
            return list;
        }

        /// <summary> Function to get data based on Id</summary>
        /// <param name="strId">provide id to be searched</param>
        /// <returns>Data with the given id, or null if none is found</returns>
        public DialogueVisualPanel.DialogueVisualPanelData GetData(string strId)
        {
            // Stays null when no id matches.
            DialogueVisualPanel.DialogueVisualPanelData obData = null;
            try
            {
                // If list was never set, the loop throws, and the catch returns null.
                foreach (DialogueVisualPanel.DialogueVisualPanelData data in list)
                {
                    // Ordinal string comparison. The first match wins when ids repeat.
                    if (data.strId == strId)
                    {
                        obData = data;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return obData;
        }
    }
}
