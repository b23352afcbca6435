/*
 * Holds one id and name pair, both strings, without logic.
 */
namespace TelmeRel.CustomControl.Schedules.Library
{
    internal class ClsTypeGroupData
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
