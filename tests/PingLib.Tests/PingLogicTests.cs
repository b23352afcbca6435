using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Xunit;

namespace PingLib.Tests
{
    /// <summary>The sticker catalogue and the Pings history (PingLogic has no WPF types).</summary>
    public class PingLogicTests
    {
        [Fact]
        public void CatalogueFindsReceivedStickerAndEveryImageIsInTheAssembly()
        {
            PingLogic obPingLogic = new PingLogic();
            Data.pingdata obCoffee = obPingLogic.lstPingData.Find(k => k.id == "coffee");

            Assert.Equal(" is going for coffee.", obCoffee.text);
            Assert.Equal("pack://application:,,,/PingLib;component/Images/stickers/coffee.png", obCoffee.image);
            Assert.Null(obPingLogic.lstPingData.Find(k => k.id == "unknown"));

            HashSet<string> setResources = new HashSet<string>();
            using (ResourceReader obReader = new ResourceReader(typeof(PingLogic).Assembly.GetManifestResourceStream("PingLib.g.resources")))
                foreach (DictionaryEntry obEntry in obReader)
                    setResources.Add((string)obEntry.Key);
            string strPrefix = "pack://application:,,,/PingLib;component/";
            Assert.All(obPingLogic.lstPingData, p => Assert.Contains(p.image.Substring(strPrefix.Length).ToLowerInvariant(), setResources));
            Assert.Contains("images/close.png", setResources);
            Assert.Contains("images/reply.png", setResources);
        }

        [Fact]
        public void HistoryPutsNewestFirstWithTheOtherMembersNameAndLocalTime()
        {
            PingLogic obPingLogic = new PingLogic();
            obPingLogic.AddIOPingData("p1", "Sent to Bob.", "img", "m1", "Ann", "m2", "Bob", "202612110930", "", "", "out");
            obPingLogic.AddIOPingData("p2", "Bob is saying hi.", "img", "m2", "Bob", "m1", "Ann", "202612111000", "c1", "Team", "in");

            Assert.Equal(new[] { "p2", "p1" }, obPingLogic.lstPingListData.Select(p => p.id).ToArray());
            Assert.Equal(new[] { "Bob", "Bob" }, obPingLogic.lstPingListData.Select(p => p.displayname).ToArray());
            DateTime dtUtc = new DateTime(2026, 12, 11, 10, 0, 0, DateTimeKind.Utc);
            Assert.Equal(dtUtc.ToLocalTime().ToString("d-MMM-yy HH:mm"), obPingLogic.lstPingListData[0].displaydate);
        }
    }
}
