using System.Collections.ObjectModel;
using System.Linq;
using VisualList;
using VisualPanel;
using Xunit;

namespace VisualPanel.Tests
{
    /// <summary>
    /// VisualListProvider: the collection behind VisualListUC (no WPF types)
    /// </summary>
    public class VisualListProviderTests
    {
        [Fact]
        public void ListIsAddedInsertedAndRemovedById()
        {
            VisualListProvider obProvider = new VisualListProvider();
            obProvider.AddData("Alpha", "1", "a.png", "3", "meta", true);
            obProvider.InsertData(0, "Beta", "2", "b.png", "0");
            obProvider.InsertData(1, new VisualPanelData { strId = "3", strName = "Gamma" });

            Assert.Equal(new[] { "2", "3", "1" }, obProvider.list.Select(k => k.strId));
            VisualPanelData obAlpha = obProvider.list[2];
            Assert.Equal("Alpha", obAlpha.strName);
            Assert.Equal("3", obAlpha.strMessageCounter);
            Assert.True(obAlpha.blBold);

            obProvider.RemoveData("3");
            obProvider.RemoveData("unknown");
            Assert.Equal(new[] { "2", "1" }, obProvider.list.Select(k => k.strId));
        }

        [Fact]
        public void InsertUniqueDataSkipsAnExistingId()
        {
            VisualListProvider obProvider = new VisualListProvider();
            obProvider.InsertUniqueData(0, new VisualPanelData { strId = "1", strName = "One" });
            obProvider.InsertUniqueData(0, new VisualPanelData { strId = "1", strName = "Again" });
            obProvider.InsertUniqueData(0, new VisualPanelData { strId = "2", strName = "Two" });

            Assert.Equal(new[] { "Two", "One" }, obProvider.list.Select(k => k.strName));
        }

        [Fact]
        public void GetCollectionOfDataKeepsTheCallersCollection()
        {
            ObservableCollection<VisualPanelData> obcData = new ObservableCollection<VisualPanelData> { new VisualPanelData { strId = "1" } };
            VisualListProvider obProvider = new VisualListProvider();

            Assert.Same(obcData, obProvider.GetCollectionOfData(obcData));
            obProvider.AddData("Two", "2", "", "", "", false);
            Assert.Equal(2, obcData.Count);

            Assert.Empty(new VisualListProvider().GetCollectionOfData(null));
        }
    }
}
