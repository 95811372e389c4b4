/*
 * Tests two Manager paths for a PST to Office 365 import: stopping from the export view, and
 * turning the UI's Filters into the reader's FilterOption.
 */
using System;
using System.Collections.Generic;
using Office_365_Import.Classes;
using Office_365_Import.Model;
using TORTEZA.MailExaminerCommon;
using Xunit;

namespace Office365Import.Tests
{
    public class ManagerTests
    {
        public ManagerTests()
        {
            // The texts are loaded before each test, as the folder report tests also do.
            Texts.Load();
        }

        private static Manager CreateManager()
        {
            return new Manager(Source.PST, Target.OFFICE365, true);
        }

        [Fact]
        public void StopFromTheExportViewReportsStoppedAndSetsTheStopFlag()
        {
            Manager objManager = CreateManager();
            List<string> statuses = new List<string>();
            // Each status the manager reports is collected here, so the assertion can check that
            // exactly one "Stopped" was sent.
            objManager.eUpdateStatus += (file, status) => statuses.Add(status);
            try
            {
                objManager.StopReader(true);

                Assert.Equal(new[] { "Stopped" }, statuses);
                // Helper.m_IsStop is static, so it is shared by every test in the process.
                Assert.True(Helper.m_IsStop);
            }
            finally
            {
                // The flag is reset in finally so that a failed assert cannot leave later tests in
                // a stopped state.
                Helper.m_IsStop = false;
            }
        }

        [Fact]
        public void FilterChoicesReachTheReadersOptions()
        {
            Filters filters = new Filters
            {
                MailSelected = true, CalendarSelected = false, TaskSelected = true, ContactSelected = true, JournalSelected = true,
                EmailDateFilter = true, EmailFrom = new DateTime(2020, 1, 1), EmailTo = new DateTime(2020, 1, 2),
                CalendarDateFilter = true, CalFrom = new DateTime(2021, 2, 1), CalTo = new DateTime(2021, 2, 2),
                TaskDateFilter = true, TaskFrom = new DateTime(2022, 3, 1), TaskTo = new DateTime(2022, 3, 2),
                IsIncludeFold = true, IncludeFolderList = new List<string> { "INBOX\\PROJECTS" },
                IsExcludDelItems = true, IsExcludSentItems = true
            };

            FilterOption option = CreateManager().GetFilterOption(filters);

            // All three date-filter flags are expected true even though calendars are not
            // selected.
            Assert.True(option.bIsEmailFilter && option.bIsCalFilter && option.bIsTaskFilter);
            Assert.Equal(new[] { filters.EmailFrom, filters.EmailTo, filters.CalFrom, filters.CalTo, filters.TaskFrom, filters.TaskTo },
                new[] { option.ObjDateMailFrom, option.ObjDateMailTo, option.ObjDateCalFrom, option.ObjDateCalTo, option.ObjDateTaskFrom, option.ObjDateTaskTo });
            Assert.True(option.bIsIncludeFolder);
            Assert.Equal(filters.IncludeFolderList, option.IncludeFoldList);
            Assert.True(option.bExcludeDelItem && option.bExcludeSentItem);
            CheckItemType kinds = option.ObjChkItemType;
            // The expected order is mail, calendar, task, contact, distribution list, journal.
            // bCkhDistList is expected true although Filters sets no distribution-list choice
            // here.
            Assert.Equal(new[] { true, false, true, true, true, true },
                new[] { kinds.bCkhMail, kinds.bCkhCalendar, kinds.bCkhTask, kinds.bCkhContact, kinds.bCkhDistList, kinds.bCkhJournal });
        }
    }
}
