/*
 * Holds an id, a name and a type as plain strings behind get/set properties with no checks; the
 * matching equality comparer treats two instances as equal when their ids match.
 */
using TelleTra;
using DialogueUILib;

using System.Windows.Controls;
using System.Windows;

namespace DialogueLibrary.CustomControl.Message
{
    public class ConversationFilterData
    {
        /// <summary>
        /// Each backing field stays null until its setter runs.
        /// </summary>
        private string _strId;
        private string _strName;
        private string _strType;

        public string strId
        {
            get
            {
                return _strId;
            }
            set
            {
                _strId = value;
            }
        }

        public string strName
        {
            get
            {
                return _strName;
            }
            set
            {
                _strName = value;
            }
        }

        public string strType
        {
            get
            {
                return _strType;
            }
            set
            {
                _strType = value;
            }
        }
    }
}
