/*
 * Holds the state of one incoming block-based transfer: counters for blocks and bytes received,
 * the received blocks and the missing-block bytes; both lists stay null until assigned.
 */
using System.Collections.Generic;

namespace JiveLib
{
    public class videodata
    {
        public int intType { set; get; }
        public int intBlockCount { set; get; }
        public int intDownloadIndex { set; get; }
        public int intTotalRecievedCount { set; get; }
        public int intTotalRecievedBytes { set; get; }
        public bool isMissingDownloadRunning { set; get; }
        public bool isDiffrential { set; get; }
        public byte byteType { set; get; }

        public List<block> blocks { set; get; }
        public List<byte[]> lstMissingBlockBytes { set; get; }
    }
}
