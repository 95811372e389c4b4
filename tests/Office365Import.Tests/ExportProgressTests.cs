/*
 * Checks that ExportViewRecord raises PropertyChanged once for each real change of a count or of
 * the progress, so that a bound grid updates.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Office_365_Import.Classes;
using Xunit;

namespace Office365Import.Tests
{
    public class ExportProgressTests
    {
        [Fact]
        public void TheProgressGridHearsOfEachChangeOfACountOrTheProgress()
        {
            ExportViewRecord record = new ExportViewRecord();
            INotifyPropertyChanged bound = record as INotifyPropertyChanged;
            Assert.NotNull(bound);
            List<string> changed = new List<string>();
            bound.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            record.Mails = 3;
            // Setting the same value again is expected to raise nothing, which is why "Mails"
            // appears only once.
            record.Mails = 3;
            record.ProgressValue = 40;

            Assert.Equal(new[] { "Mails", "ProgressValue" }, changed);
        }
    }
}
