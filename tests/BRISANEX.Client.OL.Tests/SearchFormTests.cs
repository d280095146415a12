/*
 * Drives the add-in's search form through its private handlers and controls, reached by name, and
 * checks what the form shows for data served by the shared fixture. Each test gets its own form,
 * created and shown after the fixture logs in, and Dispose releases it. The helpers C, Click and
 * Call address controls and handlers by name strings, so renaming a control or handler in the form
 * surfaces here only when the tests run. Expected counts such as the 12 spam-flagged messages come
 * from the fixture's data, not from this file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRISANEX.API.Base;
using BRISANEX.Client.OL.Properties;
using Xunit;
using static BRISANEX.Client.OL.Tests.AddinFixture;

namespace BRISANEX.Client.OL.Tests
{
    /// <summary>
    /// The collection attribute makes xUnit share one AddinFixture with the other test classes in
    /// "addin" and run them one at a time, so changes to the fixture's module or server must be
    /// undone before a test ends.
    /// </summary>
    [Collection("addin")]
    public class SearchFormTests : IDisposable
    {
        readonly AddinFixture f;
        readonly BRISANEXSearch form;

        /// <summary>
        /// Login runs before the form is constructed and shown, so every test starts with a
        /// logged-in fixture.
        /// </summary>
        public SearchFormTests(AddinFixture f)
        {
            this.f = f;
            f.Login("anna", "Archive#2024");
            form = new BRISANEXSearch();
            form.Show();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Fetches a form control by its field name through the fixture's Get helper; T must match
        /// the control's real type.
        /// </summary>
        T C<T>(string name) => Get<T>(form, name);
        /// <summary>
        /// Invokes a handler by name with the form as sender and EventArgs.Empty, which handlers
        /// that ignore their arguments accept like a real click.
        /// </summary>
        void Click(string handler) => Call(form, handler, form, EventArgs.Empty);
        DataGridView Grid => C<DataGridView>("dgvResult");
        /// <summary>
        /// Maps each grid row to its bound item; the cast throws if a row is bound to anything
        /// other than MessageBindingSource.
        /// </summary>
        List<MessageBindingSource> Rows => Grid.Rows.Cast<DataGridViewRow>().Select(r => (MessageBindingSource)r.DataBoundItem).ToList();
        string Paging => C<Label>("lblResultPaging").Text;

        /// <summary>
        /// Selects the entry whose Value equals n; if none matches, FindIndex returns -1 and the
        /// combo ends up with no selection.
        /// </summary>
        void PerPage(int n)
        {
            var combo = C<ComboBox>("cboNumMsgsPerPage");
            combo.SelectedIndex = ((List<NumItemPerPage>)combo.DataSource).FindIndex(i => i.Value == n);
        }

        [Fact]
        public void Search_WithCriteria_FillsTheGrid()
        {
            // The default page size must be 25 before any search runs.
            Assert.Equal(25, ((NumItemPerPage)C<ComboBox>("cboNumMsgsPerPage").SelectedItem).Value);
            C<TextBox>("txtFrom").Text = "anna.rossi";
            C<RadioButton>("rdFromContains").Checked = true;
            Click("btnSearch_Click");
            Assert.True(C<Panel>("pnlResult").Visible);
            Assert.NotEmpty(Rows);
            Assert.All(Rows, r => Assert.Contains("anna.rossi", r.From));
            // With every match on one page the label reads "first - last of total", so 7 rows give
            // "1 - 7 of 7"; this assumes the fixture returns at most 25 matches.
            Assert.Equal($"1 - {Rows.Count} of {Rows.Count}", Paging);
            Assert.False(C<Panel>("pnlNavigationPane").Visible);
            // The row list is captured so that re-activation can be checked element by element
            // against the same items.
            var found = Rows;
            Click("BRISANEXSearch_Activated"); // back to the pane: the results stay
            Assert.True(C<Panel>("pnlResult").Visible);
            Assert.Equal(found, Rows);

            C<CheckBox>("chkWithAttachment").Checked = true;
            C<CheckBox>("chkWithoutAttachment").Checked = false;
            Click("btnSearch_Click");
            // Comparing the top-left pixel of each row's image with the attach resource is a cheap
            // check that every row shows the attachment icon.
            Assert.All(Rows, r => Assert.Equal(Resources.attach.GetPixel(0, 0), ((System.Drawing.Bitmap)r.HasAttacments).GetPixel(0, 0)));
        }

        [Fact]
        public void Search_PagesPerPageAndNavigation()
        {
            // This filter yields 12 messages; at 5 per page that is ceil(12/5) = 3 pages, the last
            // holding rows 11 and 12.
            C<CheckBox>("chkFlaggedAsSpam").Checked = true;
            PerPage(5);
            Click("btnSearch_Click");
            Assert.Equal("1 - 5 of 12", Paging);
            Assert.Equal("/ 3", C<Label>("lblTotPage").Text);
            Assert.True(C<Panel>("pnlNavigationPane").Visible);
            Assert.False(C<PictureBox>("pbxFirst").Enabled);
            Click("pbxNext_Click");
            Assert.Equal("6 - 10 of 12", Paging);
            Click("pbxLast_Click");
            Assert.Equal("11 - 12 of 12", Paging);
            Assert.Equal(2, Grid.RowCount);
            Assert.False(C<PictureBox>("pbxNext").Enabled);
            // The handler is called even though the button is disabled; on the last page it must
            // leave the page number at 3.
            Click("pbxNext_Click");
            Assert.Equal("3", C<TextBox>("txtCurrentPage").Text);
            Click("pbxPrevious_Click");
            Assert.Equal("6 - 10 of 12", Paging);
            Click("pbxFirst_Click");
            Assert.Equal("1 - 5 of 12", Paging);
            // Only the text is set, with no click; the expected label shows that the form changes
            // page from the text alone.
            C<TextBox>("txtCurrentPage").Text = "3";
            Assert.Equal("11 - 12 of 12", Paging);
            // A new page size takes effect only on the next search: 12 rows at 10 per page give 2
            // pages.
            PerPage(10);
            Click("btnSearch_Click");
            Assert.Equal("1 - 10 of 12", Paging);
            Assert.Equal("/ 2", C<Label>("lblTotPage").Text);
        }

        [Fact]
        public void Search_SortsByTheClickedColumn()
        {
            // Without a header click the results come newest date first.
            Click("btnSearch_Click");
            var dates = Rows.Select(r => r.Date).ToList();
            Assert.Equal(dates.OrderByDescending(d => d), dates);
            // Row index -1 marks a header cell, so these arguments stand for a left click on the
            // header of the named column.
            void Header(string col) => Call(form, "dgvResult_ColumnHeaderMouseClick", Grid,
                new DataGridViewCellMouseEventArgs(Grid.Columns[col].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            // The first click on From sorts descending by the lowercased sender, compared
            // ordinally.
            Header("colFrom");
            var from = Rows.Select(r => r.From.ToLowerInvariant()).ToList();
            Assert.Equal(from.OrderByDescending(x => x, StringComparer.Ordinal), from);
            // A second click on the same column flips the order to ascending, and the header glyph
            // follows.
            Header("colFrom");
            from = Rows.Select(r => r.From.ToLowerInvariant()).ToList();
            Assert.Equal(from.OrderBy(x => x, StringComparer.Ordinal), from);
            Assert.Equal(SortOrder.Ascending, Grid.Columns["colFrom"].HeaderCell.SortGlyphDirection);
        }

        [Fact]
        public void Search_MessagesResetAndAdvancedToggle()
        {
            // A subject that matches nothing shows the message label instead of the result panel.
            C<TextBox>("txtSubject").Text = "no such subject anywhere";
            Click("btnSearch_Click");
            Assert.True(C<Label>("lblResult").Visible);
            Assert.False(C<Panel>("pnlResult").Visible);
            Assert.Equal(Resources.No_message_found, C<Label>("lblResult").Text);

            // The finally block restores the password even if the handler throws, so later tests
            // can still log in through the shared fixture.
            f.Module.Password = "wrong";
            try { Click("btnSearch_Click"); }
            finally { f.Module.Password = "Archive#2024"; }
            Assert.StartsWith(Resources.Errors_while_getting_data + ": ", C<Label>("lblResult").Text);

            // The delay makes the server's answer slow; the test expects the long-search message
            // instead of results, and resets the delay for later tests.
            f.Server.SearchDelay = TimeSpan.FromMinutes(1);
            try { Click("btnSearch_Click"); }
            finally { f.Server.SearchDelay = TimeSpan.Zero; }
            Assert.Equal(Resources.Your_Search_need_a_long_time_t, C<Label>("lblResult").Text);

            C<CheckBox>("chkFlaggedAsSpam").Checked = true;
            Click("btnResetForm_Click");
            Assert.Equal("", C<TextBox>("txtSubject").Text);
            Assert.False(C<CheckBox>("chkFlaggedAsSpam").Checked);

            Assert.False(C<Panel>("pnlAdvancdSearch").Visible);
            // The handler is called with null arguments and toggles the advanced panel on each
            // call.
            Call(form, "lblAdvancedSearch_LinkClicked", form, null);
            Assert.True(C<Panel>("pnlAdvancdSearch").Visible);
            Call(form, "lblAdvancedSearch_LinkClicked", form, null);
            Assert.False(C<Panel>("pnlAdvancdSearch").Visible);
        }

        [Fact]
        public void EveryCriterionGoesIntoTheSearch()
        {
            // Exact matching maps to operator 0 and "contains" to 1, as the tuple assertion below
            // checks.
            C<TextBox>("txtFrom").Text = "a";
            C<RadioButton>("rdFromExact").Checked = true;
            C<TextBox>("txtTo").Text = "b";
            C<RadioButton>("rdToContains").Checked = true;
            C<TextBox>("txtSubject").Text = "c";
            C<RadioButton>("rdSubjContains").Checked = true;
            C<TextBox>("txtBody").Text = "d";
            C<CheckBox>("chkUseFromFieldToSearchRecipentsToo").Checked = true;
            // The time part is dropped: 15:00 on the second of January becomes that date at
            // midnight in the search.
            C<DateTimePicker>("dtpFromDate").Value = new DateTime(2025, 1, 2, 15, 0, 0);
            C<DateTimePicker>("dtpFromDate").Checked = true;
            C<DateTimePicker>("dtpToDate").Value = new DateTime(2025, 3, 4);
            C<DateTimePicker>("dtpToDate").Checked = true;
            // Only messages without attachments gives -1, and only spam gives 1.
            C<CheckBox>("chkWithAttachment").Checked = false;
            C<CheckBox>("chkWithoutAttachment").Checked = true;
            C<CheckBox>("chkFlaggedAsSpam").Checked = true;
            C<CheckBox>("chkFlaggedAsNotSpam").Checked = false;
            C<TextBox>("txtAttachmentName").Text = "report";
            // Operator, value and unit are packed into one semicolon-separated string, with the
            // value 10 in the middle.
            C<ComboBox>("cboAttachmentSizeOperator").SelectedItem = ">";
            C<TextBox>("txtAttachmentSizeValue").Text = "10";
            C<ComboBox>("cboAttachmentSizeUnit").SelectedItem = Resources.KB;
            var s = new Search();
            Call(form, "FillSearchWithFormData", s);
            Assert.Equal(("a", 0, "b", 1, "c", 1, "d"), (s.From, s.FromOperator, s.To, s.ToOperator, s.Subject, s.SubjectOperator, s.Body));
            Assert.Equal(new DateTime(2025, 1, 2), s.DateFrom);
            Assert.Equal(new DateTime(2025, 3, 4), s.DateTo);
            Assert.Equal((short)-1, s.MsgWithAttach);
            Assert.Equal((short)1, s.MsgAsSpam);
            Assert.Equal(("report", "2;10;2", (short)1), (s.AttachName, s.AttachSize, s.UseFromAsTo));

            // Typing a number of days clears both date pickers, so the next fill carries LastNDays
            // and no start date.
            C<TextBox>("txtLastNDays").Text = "7";
            Assert.False(C<DateTimePicker>("dtpFromDate").Checked || C<DateTimePicker>("dtpToDate").Checked);
            s = new Search();
            Call(form, "FillSearchWithFormData", s);
            Assert.Equal("7", s.LastNDays);
            Assert.Null(s.DateFrom);
        }

        [Fact]
        public void OpenMail_DownloadsTheMsgIntoTheTempFolder()
        {
            // The first row is selected so the open handler knows which message to fetch.
            Click("btnSearch_Click");
            Grid.Rows[0].Selected = true;
            int id = Rows[0].Id;
            string temp = Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "temp");
            // The .msg lands in the temp folder; Process.Start then finds no program for .msg files here.
            Assert.IsType<System.ComponentModel.Win32Exception>(Record.Exception(() => Click("btnOpenMail_Click")));
            // Single requires exactly one file named after the message id in the temp folder.
            var file = Directory.GetFiles(temp, id + "_*.msg").Single();
            // The downloaded file must equal, byte for byte, the fixture's source file for that
            // id.
            Assert.Equal(File.ReadAllBytes(Path.Combine(f.Data, "files", id + ".msg")), File.ReadAllBytes(file));
        }
    }
}
