/*
 * Keeps the ObservableCollection of CaseVisualPanelData that the case list view binds to, and
 * offers append, insert and lookup by id on it. GetCollectionOfData adopts the caller's collection
 * or creates a new one, optionally fills it with 1000 generated items, and returns that same
 * instance. AddData and InsertData then change it in place, so a bound view sees each change.
 * Every mutator creates the list when it is still null; GetData does not.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using System.Windows;

using VisualPanel;

using Dialogue.Library;

using Cases.Library;

namespace Cases.Logic
{
    /// <summary>
    /// Provider class to supply data for visually (tiled) listing.
    /// </summary>
    public class CaseVisualListProvider
    {
        /// <summary>
        /// Has a single member, Case; the list control stores whichever value its caller passes.
        /// </summary>
        public enum strListType { Case };

        public string strImage = "C:\\Users\\sampleuser\\Downloads\\";

        internal static bool blDisplayEx = false;

        public static int intVisualListInternet = 1;

        /// <summary>
        /// Null until the first AddData, InsertData or GetCollectionOfData call. After
        /// GetCollectionOfData it is the very collection that was returned and bound.
        /// </summary>
        public ObservableCollection<CaseVisualPanelData> list = null;

        public CaseVisualListProvider()
        {

        }

        /// <summary>
        /// Appends an item built from the given id, name and bold flag, creating the list first if
        /// needed.
        /// </summary>
        public void AddData(string strName, string strId, string strPath, string strNumber, string strMeta, bool blBold)
        {
            if (list == null)
            {
                list = new ObservableCollection<CaseVisualPanelData>();
            }

            CaseVisualPanelData obItem = new CaseVisualPanelData() { id = strId, name = strName, blBold = blBold };

            list.Add(obItem);
        }

        /// <summary>
        /// The index must lie in 0..Count, otherwise ObservableCollection.Insert throws
        /// ArgumentOutOfRangeException back to the caller.
        /// </summary>
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            if (list == null)
            {
                list = new ObservableCollection<CaseVisualPanelData>();
            }

            CaseVisualPanelData obItem = new CaseVisualPanelData() { id = strId, name = strName };

            list.Insert(index, obItem);
        }

        public void InsertData(int index, CaseVisualPanelData data)
        {
            if (list == null)
            {
                list = new ObservableCollection<CaseVisualPanelData>();
            }

            list.Insert(index, data);
        }

        /// <summary>
        /// Reassigns list on every call, so items added earlier to a different collection can no
        /// longer be reached through this provider.
        /// </summary>
        public ObservableCollection<CaseVisualPanelData> GetCollectionOfData(ObservableCollection<CaseVisualPanelData> obcVisualListData, bool blDummyData = false, string strDummy = "")
        {
            if (obcVisualListData == null)
            {            
                list = new ObservableCollection<CaseVisualPanelData>();
            } else
            {
                list = obcVisualListData;
            }

            if (blDummyData)
            {
                // Generated items are appended after any items already in the collection, with ids
                // "1" to "1000", all bold. With strDummy "Case", the first item gets id "1" and
                // name "1Case".
                for (int i = 0; i < 1000; i++)
                {
                    AddData((i + 1).ToString() + strDummy, (i + 1).ToString(), "", "", " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString() + " This is a " + strDummy + " and Id is " + (i + 1).ToString(),true);
                }
            }

            return list;
        }

       

        /// <summary>
        /// A linear scan returns the first item whose id equals strId, or null when none matches.
        /// If list is still null, the foreach throws; the exception is logged and null is returned.
        /// </summary>
        public CaseVisualPanelData GetData(string strId)
        {
            CaseVisualPanelData obReturn = null;

            try
            {
                foreach (CaseVisualPanelData obVPData in list)
                {
                    if (obVPData.id == strId)
                    {
                        obReturn = obVPData;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return obReturn;
        }
    }
}
