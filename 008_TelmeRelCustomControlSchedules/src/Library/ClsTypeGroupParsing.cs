/*
 * Bundles an integer status and message with a volume number and two separate lists of the same
 * id-and-name pair type.
 */
using System.Collections.Generic;

namespace TelmeRel.CustomControl.Schedules.Library
{
    internal class ClsTypeGroupParsing
    {
        public int status { get; set; }
        public string messages { get; set; }
        public int volume { get; set; }
        public List<ClsTypeGroupData> activities { get; set; }
        public List<ClsTypeGroupData> groups { get; set; }
    }
}
