/*
 * Holds the ObservableCollection of panel data behind a visual list and offers helpers to fill it,
 * insert into it and find items by id. The add and insert methods create the collection on first
 * use. GetCollectionOfData replaces it with the caller's collection, after which every add or
 * insert changes that same collection. Lookups walk the collection in order.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using TimeVisualList1.Library;

namespace TimeVisualList1.Logic
{
    public class TimeVisualListProvider
    {
        internal static bool blDisplayEx = false;
        public enum strListType
        {
            Time
        }

        /// <summary>
        /// Static value shared by every provider instance.
        /// </summary>
        public static int intVisualListInternet = 1;

        public string strImage = @"C:\Users\user\Downloads\";

        public ObservableCollection<TimeVisualPanelData> list = null;

        public TimeVisualListProvider()
        {
        }

        /// <summary>
        /// Only id, name and the bold flag are copied into the new item; the path, number and meta
        /// arguments are not stored.
        /// </summary>
        public void AddData(string strName, string strId, string strPath, string strNumber, string strMeta, bool blBold)
        {
            if (list == null)
            {
                list = new ObservableCollection<TimeVisualPanelData>();
            }

            TimeVisualPanelData noteData = new TimeVisualPanelData() { id = strId, name = strName, blBold = blBold};
            list.Add(noteData);
        }

        /// <summary>
        /// Insert throws ArgumentOutOfRangeException when index is negative or greater than the
        /// current count. Nothing here catches it.
        /// </summary>
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            if (list == null)
            {
                list = new ObservableCollection<TimeVisualPanelData>();
            }

            TimeVisualPanelData noteData = new TimeVisualPanelData() { id = strId, name = strName };
            list.Insert(index, noteData);
        }

        public void InsertData(int index, TimeVisualPanelData data)
        {
            if (list == null)
            {
                list = new ObservableCollection<TimeVisualPanelData>();
            }

            list.Insert(index, data);
        }

        /// <summary>
        /// A null argument starts a fresh empty collection. Otherwise the given collection is used
        /// as is, not copied, so items added below also appear in the caller's collection.
        /// </summary>
        public ObservableCollection<TimeVisualPanelData> GetCollectionOfData(ObservableCollection<TimeVisualPanelData>obcVisualListData, bool blDummyData = false, string strDummy = "")
        {
            if (obcVisualListData == null)
            {
                list = new ObservableCollection<TimeVisualPanelData>();
            }
            else
                list = obcVisualListData;

            if (blDummyData)
            {
                // Dummy mode appends 1000 bold items. For i = 0 the id is "1" and the name is "1"
                // followed by strDummy, up to id "1000".
                for (int i = 0; i < 1000; i++)
                {
                    AddData( ((i + 1).ToString() + strDummy), (i + 1).ToString(), "", "", " This is a "  +strDummy + " and Id is " + (i + 1).ToString()
                        +  " This is a " + strDummy + " and Id is " + (i + 1).ToString()
                        + " This is a " + strDummy + " and Id is " + (i + 1).ToString()
                        + " This is a " + strDummy + " and Id is " + (i + 1).ToString(),true);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first item whose id equals strId, or null if none matches. If the collection
        /// was never created, the loop throws on null, the error is logged, and null is returned.
        /// </summary>
        public TimeVisualPanelData GetData(string strId)
        {
            TimeVisualPanelData obNoteData = null;
            try
            {
                foreach (TimeVisualPanelData timeNoteData in list)
                {
                    if (timeNoteData.id == strId)
                    {
                        obNoteData = timeNoteData;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return obNoteData;
        }
    }
}
