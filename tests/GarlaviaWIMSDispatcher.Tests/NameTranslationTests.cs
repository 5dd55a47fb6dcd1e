using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The Edit Translations dialog of the WIMS Cache control.
    /// </summary>
    public class NameTranslationTests
    {
        [Fact]
        public void DialogKeepsTheListOnlyWhenClosedWithOK()
        {
            const string list = "<Translations><Translation From=\"S1\" To=\"Plant 1\" /><Translation From=\"T7\" To=\"Flow\" /></Translations>";
            using (WIMSCacheNameTranslation dialog = new WIMSCacheNameTranslation())
            {
                dialog.Show();
                dialog.TranslationListInXML = list;
                Assert.Equal(list, dialog.TranslationListInXML);
                Assert.Equal("Flow", WIMSCacheNameTranslation.ParseTranslations(dialog.TranslationListInXML)["T7"]);
                Assert.True(dialog.Canceled);
                ((Button)dialog.Controls["btnOK"]).PerformClick();
                Assert.False(dialog.Canceled);
            }
            Assert.Empty(WIMSCacheNameTranslation.ParseTranslations(null));
        }
    }
}
