using Dialogue.Screen;
using Xunit;

namespace Dialogue.Tests
{
    /// <summary>The main window's update check: the server's newest version against the program's</summary>
    public class HomeTests
    {
        [Fact]
        public void UpdateCheck_ComparesVersionsPartByPart()
        {
            Assert.True(VersionCheck.IsNewerVersion("2.0.1.0", "2.0.0.10"));
            Assert.False(VersionCheck.IsNewerVersion("2.0.0.10", "2.0.1.0"));
            Assert.False(VersionCheck.IsNewerVersion("2.0.1.0", "2.0.1.0"));
            Assert.False(VersionCheck.IsNewerVersion("", "2.0.1.0"));
        }
    }
}
