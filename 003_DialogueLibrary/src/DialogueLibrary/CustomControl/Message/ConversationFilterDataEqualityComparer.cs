/*
 * Compares ConversationFilterData instances by strId alone, so name and type play no part in sets,
 * dictionaries or Distinct.
 */
using System.Collections.Generic;
using TelleTra;
using DialogueUILib;
using System.Windows.Controls;
using System.Windows;

namespace DialogueLibrary.CustomControl.Message
{
    internal class ConversationFilterDataEqualityComparer : IEqualityComparer<ConversationFilterData>
    {
        public bool Equals(ConversationFilterData x, ConversationFilterData y)
        {
            return x.strId == y.strId;
        }

        public int GetHashCode(ConversationFilterData obj)
        {
            // Hashing the same strId that Equals compares puts equal items in the same bucket.
            return obj.strId.GetHashCode();
        }
    }
}
