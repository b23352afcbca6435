using System.Collections.ObjectModel;
using System.Linq;
using DialogueVisualList;
using DialogueVisualPanel;
using Xunit;

namespace DialogueUILib.Tests
{
    /// <summary>
    /// DialogueVisualListProvider: the collection behind DialogueVisualListUC (no WPF types)
    /// </summary>
    public class DialogueVisualListProviderTests
    {
        [Fact]
        public void ItemsAreAddedInsertedAndFoundById()
        {
            DialogueVisualListProvider obProvider = new DialogueVisualListProvider();
            obProvider.AddData("Alpha", "1", "a.png", "3", "meta", true);
            obProvider.InsertData(0, "Beta", "2", "b.png", "0");
            obProvider.InsertData(1, new DialogueVisualPanelData { strId = "3", strName = "Gamma" });

            Assert.Equal(new[] { "2", "3", "1" }, obProvider.list.Select(k => k.strId));
            DialogueVisualPanelData obAlpha = obProvider.GetData("1");
            Assert.Equal("Alpha", obAlpha.strName);
            Assert.Equal("3", obAlpha.strMessageCounter);
            Assert.Equal("meta", obAlpha.strMeta);
            Assert.True(obAlpha.blBold);
            Assert.True(obAlpha.isVisible);
            Assert.Null(obProvider.GetData("unknown"));
        }

        [Fact]
        public void GetCollectionOfDataKeepsTheCallersCollectionAndAddsDummies()
        {
            ObservableCollection<DialogueVisualPanelData> obcData = new ObservableCollection<DialogueVisualPanelData> { new DialogueVisualPanelData { strId = "a" } };
            DialogueVisualListProvider obProvider = new DialogueVisualListProvider();

            Assert.Same(obcData, obProvider.GetCollectionOfData(obcData));
            obProvider.AddData("Two", "2", "", "", "", false);
            Assert.Equal(2, obcData.Count);

            Assert.Empty(new DialogueVisualListProvider().GetCollectionOfData(null));
            ObservableCollection<DialogueVisualPanelData> obcDummy = new DialogueVisualListProvider().GetCollectionOfData(null, true, "Note");
            Assert.Equal(1000, obcDummy.Count);
            Assert.Equal("1Note", obcDummy[0].strName);
            Assert.Equal("1000", obcDummy[999].strId);
        }
    }
}
