/*
 * Tests FoldExportReport against a unique temporary folder: the CSV it saves, and how an earlier
 * import's item list drives IsItemImported.
 */
using System;
using System.IO;
using Office_365_Import.Classes;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Office365Import.Tests
{
    public class FolderReportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private const string PST = @"C:\PST\Jürgen.pst";
        private const string USER = "user1@example.com";

        public FolderReportTests()
        {
            Texts.Load();
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        /// <summary>
        /// As Manager.createFolderReport makes it, with the report and the database in the temp folder.
        /// </summary>
        private FoldExportReport CreateReport(string p_strName, bool p_IsIncrementalImport)
        {
            return new FoldExportReport(Path.Combine(m_strFolder, p_strName + ".csv"), PST, USER, m_strFolder, p_IsIncrementalImport);
        }

        [Fact]
        public void TheSavedReportHoldsOneLinePerFolderWithItsCounts()
        {
            FoldExportReport report = CreateReport("report", false);
            report.AddRow("F1", @"\Inbox, Old\", USER, 10, 0, 0);
            // A second AddRow with the same folder ID is expected to add no line; the saved line
            // keeps the first path.
            report.AddRow("F1", @"\Other", USER, 99, 0, 0);
            // In the expected line, the folder count becomes 12 from this call rather than 10, and
            // the export and fail counts add up to 2 and 1 over the three calls.
            report.UpdateCount("F1", 12, 1, 0, "M1", ItemType.MAIL);
            report.UpdateCount("F1", 0, 1, 0, "M2", ItemType.MAIL);
            report.UpdateCount("F1", 0, 0, 1, "", ItemType.MAIL);
            report.SaveFolderReport();

            // In the expected output the comma in the path becomes an underscore and the trailing
            // backslash is dropped, so each CSV line stays five fields.
            Assert.Equal(new[] { "Folder Path, Office 365 User Id, Folder Count, Export Count, Fail Count", @"\Inbox_ Old," + USER + ",12,2,1" },
                File.ReadAllLines(Path.Combine(m_strFolder, "report.csv")));
        }

        [Fact]
        public void AnImportedItemIsSkippedOnlyByAnIncrementalImport()
        {
            FoldExportReport first = CreateReport("first", false);
            first.AddRow("F1", @"\Inbox", USER, 1, 0, 0);
            // This first import records M1 as imported in folder F1 before saving.
            first.UpdateCount("F1", 0, 1, 0, "M1", ItemType.MAIL);
            first.SaveFolderReport();

            // A fresh import of a file whose name differs only in a non-ASCII letter has a list of its own.
            new FoldExportReport(Path.Combine(m_strFolder, "other.csv"), @"C:\PST\Jörgen.pst", USER, m_strFolder, false).SaveFolderReport();

            // The incremental report is expected to find M1 from the first import but not M2,
            // which was never recorded.
            FoldExportReport incremental = CreateReport("incremental", true);
            incremental.AddFolderEntry("F1");
            Assert.True(incremental.IsItemImported("F1", "M1"));
            Assert.False(incremental.IsItemImported("F1", "M2"));
            incremental.SaveFolderReport();

            // A report that is not incremental is expected to treat M1 as not yet imported, even
            // though it was recorded.
            FoldExportReport fresh = CreateReport("fresh", false);
            fresh.AddFolderEntry("F1");
            Assert.False(fresh.IsItemImported("F1", "M1"));
            fresh.SaveFolderReport();
        }
    }
}
