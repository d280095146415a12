/*
 * Runs the search pane of the Outlook add-in. It builds a Search from the filter fields, asks the
 * server to store it, then shows the server's paged and sorted result in a grid, and it can open a
 * chosen message as a .msg file. btnSearch_Click clears CurrentInstance.SearchId so that DoSearch
 * creates a new stored search. Paging, page-size changes and header clicks call DoSearch again
 * with the stored id and send only a row range, a sort column name and a direction. The arrow
 * images never search directly: they rewrite txtCurrentPage, and its TextChanged handler runs
 * DoSearch. These handlers share _sortColumn, _sortDirection, TotPages and the captured
 * lblResultPagingText format.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using Outlook = Microsoft.Office.Interop.Outlook;

using Be.Timvw.Framework.ComponentModel;

using AddinExpress.OL;
using AddinExpress.MSO;

using BRISANEX.API.Base;
using BRISANEX.API.Client;


namespace BRISANEX.Client.OL
{
    public partial class BRISANEXSearch : ADXOlForm
    {
        #region Variables
        /// <summary>
        /// Column whose Name is sent to the server as the sort key. InitForm sets it to colDate,
        /// and dgvResult_ColumnHeaderMouseClick replaces it.
        /// </summary>
        DataGridViewColumn _sortColumn;
        /// <summary>
        /// Starts descending. DoSearch casts it to int for the server, where Ascending is 0 and
        /// Descending is 1.
        /// </summary>
        ListSortDirection _sortDirection = ListSortDirection.Descending;

        /// <summary>
        /// Designer text of lblResultPaging, kept here because DoSearch overwrites the label. It is
        /// used as a string.Format pattern whose three arguments are the first row, the last row
        /// and the total.
        /// </summary>
        string lblResultPagingText;

        #endregion // Variables

        #region Windows Controls
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Label lblBody;
        private System.Windows.Forms.Label lblFromDate;
        private System.Windows.Forms.TextBox txtFrom;
        private System.Windows.Forms.TextBox txtTo;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.TextBox txtBody;
        private System.Windows.Forms.DateTimePicker dtpFromDate;
        private System.Windows.Forms.RadioButton rdFromContains;
        private System.Windows.Forms.RadioButton rdFromExact;
        private System.Windows.Forms.CheckBox chkUseFromFieldToSearchRecipentsToo;
        private System.Windows.Forms.Label lblToDate;
        private System.Windows.Forms.DateTimePicker dtpToDate;
        private System.Windows.Forms.Label lblLast;
        private System.Windows.Forms.TextBox txtLastNDays;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.GroupBox grbIncludeMessagesWithAttachment;
        private System.Windows.Forms.ComboBox cboAttachmentSizeUnit;
        private System.Windows.Forms.TextBox txtAttachmentSizeValue;
        private System.Windows.Forms.ComboBox cboAttachmentSizeOperator;
        private System.Windows.Forms.Label lblAttachmentSize;
        private System.Windows.Forms.Label lblAttachmentName;
        private System.Windows.Forms.TextBox txtAttachmentName;
        private System.Windows.Forms.CheckBox chkWithoutAttachment;
        private System.Windows.Forms.CheckBox chkWithAttachment;
        private System.Windows.Forms.GroupBox grbIncludeSpam;
        private System.Windows.Forms.CheckBox chkFlaggedAsNotSpam;
        private System.Windows.Forms.CheckBox chkFlaggedAsSpam;
        private System.Windows.Forms.Button btnSearch;
        #endregion // Windows Controls

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnResetForm;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel optFromOper;
        private System.Windows.Forms.Panel optSubjOper;
        private System.Windows.Forms.RadioButton rdSubjContains;
        private System.Windows.Forms.RadioButton rdSubjExact;
        private System.Windows.Forms.Panel optToOper;
        private System.Windows.Forms.RadioButton rdToContains;
        private System.Windows.Forms.RadioButton rdToExact;
        private System.Windows.Forms.Panel panelTo;
        private System.Windows.Forms.Panel panelAttach;
        private System.Windows.Forms.Label lblUseFromFieldToSearchRecipentsToo;
        private System.Windows.Forms.Label lblSubjExact;
        private System.Windows.Forms.Label lblSubjContains;
        private System.Windows.Forms.Label lblToExact;
        private System.Windows.Forms.Label lblToContains;
        private System.Windows.Forms.Label lblFromContains;
        private System.Windows.Forms.Label lblFromExact;
        private System.Windows.Forms.Label lblWithoutAttachment;
        private System.Windows.Forms.Label lblWithAttachment;
        private System.Windows.Forms.Label lblFlaggedAsNotSpam;
        private System.Windows.Forms.Label lblFlaggedAsSpam;
        private System.Windows.Forms.LinkLabel lblAdvancedSearch;
        private System.Windows.Forms.Panel pnlAdvancdSearch;
        private System.Windows.Forms.PictureBox pbxHide;

        private System.Windows.Forms.Panel pnlResult;
        private System.Windows.Forms.DataGridView dgvResult;
        private System.Windows.Forms.Label lblResult;

        private System.Windows.Forms.BindingSource messageBindingSource;
        private System.Windows.Forms.BindingSource searchBindingSource;
        private System.Windows.Forms.TextBox txtCurrentPage;
        private System.Windows.Forms.Label lblTotPage;
        private System.Windows.Forms.PictureBox pbxFirst;
        private System.Windows.Forms.PictureBox pbxPrevious;
        private System.Windows.Forms.PictureBox pbxNext;
        private System.Windows.Forms.PictureBox pbxLast;
        private System.Windows.Forms.Panel pnlNavigationPane;
        private System.Windows.Forms.Label lblResults;

        /// <summary>
        /// Enabled and disabled arrow images. ManagePaging picks from the two sets for each page;
        /// InitNavigationPane starts with the enabled set.
        /// </summary>
        Image imgFirst = Properties.Resources.first_arrow;
        Image imgPrevious = Properties.Resources.previous_arrow;
        Image imgNext = Properties.Resources.next_arrow;
        Image imgLast = Properties.Resources.last_arrow;
        Image imgFirstDis = Properties.Resources.first_arrow_dis;
        Image imgPreviousDis = Properties.Resources.previous_arrow_dis;
        Image imgNextDis = Properties.Resources.next_arrow_dis;
        Image imgLastDis = Properties.Resources.last_arrow_dis;

        /// <summary>
        /// Page count of the current result. It is -1 until a search has counted pages and is set
        /// back to -1 when the page size changes. While it is -1 the next arrow never advances, and
        /// the last arrow writes "-1", which txtCurrentPage_TextChanged ignores.
        /// </summary>
        int TotPages = -1;
        private System.Windows.Forms.ComboBox cboNumMsgsPerPage;
        private System.Windows.Forms.Label lblView;
        private System.Windows.Forms.Panel pnlTopRsult;
        private System.Windows.Forms.Label lblResultPaging;
        private DataGridViewTextBoxColumn colMsgId;
        private DataGridViewImageColumn colLock;
        private DataGridViewImageColumn colPriority;
        private DataGridViewImageColumn colAttach;
        private DataGridViewTextBoxColumn colFrom;
        private DataGridViewTextBoxColumn colTo;
        private DataGridViewTextBoxColumn colSubject;
        private DataGridViewTextBoxColumn colDate;
        private DataGridViewTextBoxColumn colMsgSize;
        private Button btnOpenMail;

        public BRISANEXSearch()
        {
            // Designer setup must come first because InitForm reads designer-created controls such
            // as lblResultPaging and the grid columns.
            InitializeComponent();
            InitForm();
        }

        /// <summary>
        /// Gets the AddinModule instance related to the parent Outlook object model object.
        /// </summary>
        /// <value>The AddinModule instance.</value>
        public static AddinModule CurrentInstance
        {
            // Uses an as-cast, so this is null when the add-in's current instance is not an
            // AddinModule. The server calls here read the URL, credentials, key, server version
            // and SearchId through it.
            get { return AddinModule.CurrentInstance as AddinModule; }
        }

        private void InitForm()
        {


            Log.write("BRISANEXSearch", "InitForm", "Init search form");

            // Captured before any DoSearch runs, since DoSearch replaces the label text with the
            // formatted result.
            lblResultPagingText = lblResultPaging.Text;

            // The blank resource becomes each icon column's default image, shown where a cell has
            // no image value.
            Image imgTemp = Properties.Resources._blank;
            colLock.Image = imgTemp;
            colAttach.Image = imgTemp;
            colPriority.Image = imgTemp;
     
            // Results, message label and advanced panel start hidden. With pnlResult hidden,
            // cboNumMsgsPerPage_SelectedIndexChanged does not search when InitNumMsgsPerPage
            // selects the first page size.
            pnlResult.Visible = false;
            lblResult.Visible = false;
            pnlAdvancdSearch.Visible = false;


            // Programmatic mode stops the grid from sorting just the loaded page on its own.
            // Header clicks go to dgvResult_ColumnHeaderMouseClick, which has the server sort the
            // whole result.
            DataGridViewColumnSortMode columnSortMode = DataGridViewColumnSortMode.Programmatic;
            // Hidden, unsortable id column; OpenMail reads the selected row's message id from it.
            colMsgId.SortMode = DataGridViewColumnSortMode.NotSortable;
            colMsgId.Visible = false;

            colLock.SortMode = columnSortMode;
            colPriority.SortMode = columnSortMode;
            colAttach.SortMode = columnSortMode;

            colFrom.SortMode = columnSortMode;
            colTo.SortMode = columnSortMode;
            colSubject.SortMode = columnSortMode;
            colDate.SortMode = columnSortMode;
            colMsgSize.SortMode = columnSortMode;
            // Default server sort key until a header is clicked.
            _sortColumn = colDate;

            // Order of setup: page-size list first, then arrow cursors and images, then an empty
            // SearchBindingSource.
            InitNumMsgsPerPage();

            InitNavigationPane();

            InitData();
        }

        private void InitNumMsgsPerPage()
        {
            cboNumMsgsPerPage.Items.Clear();

            // Standard page sizes. The user's configured size is added when it is not one of them.
            List<int> pageSizes = new List<int> { 5, 10, 20, 30, 40, 50 };
            // Gets the 1-based position of the configured size, or 0 when it is not in the list.
            int choose = SelectUserNumMessagesPerPage(pageSizes);
            
            // Example: a configured size of 25 returns 0 here, so 25 is added and the sorted list
            // becomes 5, 10, 20, 25, 30, 40, 50.
            if (choose == 0)
            {
                pageSizes.Add(CurrentInstance.UserNumMessagesPerPage);
                pageSizes.Sort();
            }
            // Looked up again because the insertion shifts positions; for 25 this now returns 4.
            choose = SelectUserNumMessagesPerPage(pageSizes);
            List<NumItemPerPage> outputList = new List<NumItemPerPage>();
            foreach (int pageSize in pageSizes)
            {
                outputList.Add(new NumItemPerPage() { DisplayValue = pageSize.ToString(), Value = pageSize });
            }
            // No ValueMember is set, so SelectedValue returns the NumItemPerPage object itself,
            // which is the cast DoSearch relies on.
            cboNumMsgsPerPage.DataSource = outputList;
            cboNumMsgsPerPage.DisplayMember = "DisplayValue";
            // Converts the 1-based position to the 0-based index; for the 25 example, 4 becomes 3.
            cboNumMsgsPerPage.SelectedIndex = choose - 1;
        }


        /// <summary>
        /// Counts entries until one equals the configured size. A duplicate size would match at its
        /// first position.
        /// </summary>
        private int SelectUserNumMessagesPerPage(List<int> pageSizes)
        {
            int choose = 0;
            foreach (var pageSize in pageSizes)
            {
                choose++;
                if (pageSize == CurrentInstance.UserNumMessagesPerPage)
                {
                    return choose;
                }
            }
            return 0;
        }
        /// <summary>
        /// Computes the visible row range for a page and sets the image and enabled state of the
        /// four arrows. The range goes back through the out parameters. The page count is
        /// recomputed from the arguments, not read from TotPages.
        /// </summary>
        private void ManagePaging(int page, int numItemPerPage, int totNumMessages, out int nMsgsFrom, out int nMsgsTo)
        {
            // Example: page 3 at 10 per page with 25 messages gives rows 21 to 30, capped to 25.
            // The page count is 25 / 10 = 2 plus 1 for the remainder, so next and last are
            // disabled while first and previous stay enabled.
            nMsgsFrom = ((page - 1) * numItemPerPage + 1);
            nMsgsTo = page * numItemPerPage;
            if (nMsgsTo > totNumMessages)
            {
                nMsgsTo = totNumMessages;
            }
            int totPage = totNumMessages / numItemPerPage;
            if (totNumMessages % numItemPerPage > 0)
            {
                totPage++;
            }
            // Backward arrows work only past page 1, forward arrows only before the last page.
            pbxFirst.Image = (page > 1 ? imgFirst : imgFirstDis);
            pbxFirst.Enabled = (page > 1);

            pbxPrevious.Image = (page > 1 ? imgPrevious : imgPreviousDis);
            pbxPrevious.Enabled = pbxFirst.Enabled;

            pbxNext.Image = (page < totPage ? imgNext : imgNextDis);
            pbxNext.Enabled = page < totPage;

            pbxLast.Image = (page < totPage ? imgLast : imgLastDis);
            pbxLast.Enabled = pbxNext.Enabled;
        }

        /// <summary>
        /// Moves to page 1 by writing the page box. The search itself runs in
        /// txtCurrentPage_TextChanged, and only if the text actually changes.
        /// </summary>
        private void pbxFirst_Click(object sender, EventArgs e)
        {
            int page = 1;
            txtCurrentPage.Text = page.ToString();
        }

        /// <summary>
        /// Steps back one page. On page 1 the result 0 is dropped, and unparsable text leaves the
        /// box unchanged.
        /// </summary>
        private void pbxPrevious_Click(object sender, EventArgs e)
        {
            int page = 1;
            if (int.TryParse(txtCurrentPage.Text, out page))
            {
                page--;
                if (page > 0)
                {
                    txtCurrentPage.Text = page.ToString();
                }
            }
        }

        /// <summary>
        /// Steps forward only while the next page stays within TotPages.
        /// </summary>
        private void pbxNext_Click(object sender, EventArgs e)
        {
            int page = 1;
            if (int.TryParse(txtCurrentPage.Text, out page))
            {
                page++;
                if (page <= TotPages)
                {
                    txtCurrentPage.Text = page.ToString();
                }
            }
        }

        /// <summary>
        /// Writes TotPages. Before any pages are counted this is "-1", which the page-box handler
        /// ignores.
        /// </summary>
        private void pbxLast_Click(object sender, EventArgs e)
        {
            txtCurrentPage.Text = TotPages.ToString();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            #region [Data Binding]
            // A zero id makes DoSearch store a new search built from the current fields, instead
            // of paging the earlier one.
            CurrentInstance.SearchId = 0;
            // The button is disabled and a wait cursor shown during the server calls; finally
            // restores both even if DoSearch throws.
            btnSearch.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                ValidateSearchData();

                DoSearch(1);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                btnSearch.Enabled = true;
            }
            #endregion // Data Binding
        }

        /// <summary>
        /// Does one server round-trip for a page. It creates the stored search when needed,
        /// requests the page's row range in the current sort, then sets TotPages and the arrows,
        /// binds the rows, sizes the grid and writes the paging labels. Each failure or empty
        /// result goes through ShowMessage and returns early, which leaves TotPages and the bound
        /// rows as they were.
        /// </summary>
        private void DoSearch(int currentPage = 1)
        {
            // The REST calls fill this through ref when they fail, and it is then shown to the
            // user.
            string getError = string.Empty;

            #region [Save Search data]
            //Salvataggio Search
            if (CurrentInstance.SearchId == 0)
            {
                // Only reached when SearchId is 0, which is after btnSearch_Click. Later pages,
                // sorts and page-size changes reuse the stored search.
                Search searchNew = new Search();

                FillSearchWithFormData(searchNew);
                CurrentInstance.SearchId = REST.CreateSearch(CurrentInstance.APIUrl, CurrentInstance.User, CurrentInstance.Password, CurrentInstance.PublicKey, searchNew, SVNData.rev.ToString(), CurrentInstance.ServerVersion, ref getError);
                // A zero or negative id counts as failure, and no result is requested.
                if (CurrentInstance.SearchId <= 0)
                {
                    ShowMessage(getError, MessageType.ERROR);
                    return;
                }
                Log.write("BRISANEXSearch", "DoSearch", "Saved current search data.");
            }
            #endregion // Save Search data

            #region [Get Search result data]
            // Negative pages fall back to 1. Every caller in this class passes 1 or a positive
            // page.
            if (currentPage < 0)
                currentPage = 1;
            int totMsgsPage = (cboNumMsgsPerPage.SelectedValue as NumItemPerPage).Value;

            // The range is requested before the total is known; for example, page 2 at 20 per page
            // is sent as "21-40".
            int nMsgsFrom = ((currentPage - 1) * totMsgsPage + 1);
            int nMsgsTo = currentPage * totMsgsPage;
            string viewData = string.Format("{0}-{1}", nMsgsFrom, nMsgsTo);
            // The sort key is the column's Name, for example colDate, and is empty when no column
            // is set.
            string sortColumn = string.Empty;
            if (_sortColumn != null)
            {
                sortColumn = _sortColumn.Name;
            }
            int sortDirection = (int)_sortDirection;

            SearchResult searchResult = REST.GetSearchResult(CurrentInstance.APIUrl, CurrentInstance.User, CurrentInstance.Password, CurrentInstance.PublicKey, CurrentInstance.SearchId, viewData, sortColumn, sortDirection, SVNData.rev.ToString(), CurrentInstance.ServerVersion, ref getError);
            // A null result with no error text is reported as no messages found.
            if (searchResult == null)
            {
                if (string.IsNullOrEmpty(getError))
                {
                    getError = Properties.Resources.No_message_found;
                }
                ShowMessage(getError, MessageType.ERROR);
                Log.write("BRISANEXSearch", "DoSearch", getError);
                return;
            }

            // With zero matches, a non-empty Output shows the Your_Search_need_a_long_time_t info
            // message and any other case shows no messages found. Either way the grid and TotPages
            // keep their earlier values.
            if (searchResult.TotNumResult == 0)
            {
                if (!string.IsNullOrEmpty(searchResult.Output))
                {
                    ShowMessage(Properties.Resources.Your_Search_need_a_long_time_t, MessageType.INFO);
                    Log.write("BRISANEXSearch", "DoSearch", Properties.Resources.Your_Search_need_a_long_time_t);
                    return;
                }
                ShowMessage(Properties.Resources.No_message_found, MessageType.INFO);
                Log.write("BRISANEXSearch", "DoSearch", Properties.Resources.No_message_found);
                return;
            }

            Log.write("BRISANEXSearch", "DoSearch", string.Format("Search num result: {0}", searchResult.TotNumResult));
            #endregion // Get Search result data

            #region [prepare data to paging]
            // Example: 7 matches at 10 per page give one page and a range end of 7. With 25
            // matches the count is 25 / 10 = 2 plus 1 for the remainder, so 3 pages.
            if (searchResult.TotNumResult < totMsgsPage)
            {
                TotPages = 1;
                nMsgsTo = searchResult.TotNumResult;
                viewData = string.Format("{0}-{1}", nMsgsFrom, nMsgsTo);
            }
            else
            {
                TotPages = searchResult.TotNumResult / totMsgsPage;
                if (searchResult.TotNumResult % totMsgsPage > 0)
                {
                    TotPages++;
                }
            }
            // Keeps the page shown in the box and the arrows in range. The rows bound below are
            // whatever the server returned for the range requested earlier.
            if (currentPage > TotPages)
            {
                currentPage = TotPages;
            }
            // Navigation is hidden when all matches fit on one page.
            pnlNavigationPane.Visible = TotPages > 1;
            // Recomputes nMsgsFrom and nMsgsTo with the cap at the total, so the label shows 21-25
            // of 25 rather than 21-30.
            ManagePaging(currentPage, totMsgsPage, searchResult.TotNumResult, out nMsgsFrom, out nMsgsTo);
            #endregion // prepare data to paging

            #region [Update Search result in grid]
            // Each API message is wrapped in MessageBindingSource and bound through a
            // SortableBindingList. Because the columns use programmatic sort mode, rows keep the
            // server's order.
            List<MessageBindingSource> msgList = new List<MessageBindingSource>();
            foreach (BRISANEX.API.Base.Message m in searchResult.messagesList.messages)
            {
                msgList.Add(new MessageBindingSource(m));
            }
            messageBindingSource.DataSource = new SortableBindingList<MessageBindingSource>(msgList);

            //Dimensionamento gridview
            int gridViewHeight = dgvResult.ColumnHeadersHeight + dgvResult.RowTemplate.Height * dgvResult.RowCount + 2;
            // The height fits the header, every loaded row and 2 extra pixels, capped at 300 so
            // larger pages scroll. Example: a 23 pixel header and five 22 pixel rows give 23 + 110
            // + 2 = 135.
            if (gridViewHeight > 300)
            {
                gridViewHeight = 300;
            }
            dgvResult.Size = new Size(dgvResult.Size.Width, gridViewHeight);

            // Keeps the open button 5 pixels below the resized grid.
            btnOpenMail.Location = new Point(btnOpenMail.Location.X, dgvResult.Location.Y + dgvResult.Size.Height + 5);
            #endregion // Update Search result in grid

            #region [Update Search result infos in grid]
            // Fills the captured pattern with the capped range and the total.
            lblResultPaging.Text = string.Format(lblResultPagingText, nMsgsFrom, nMsgsTo, searchResult.TotNumResult);
            // Writing a different value here raises TextChanged, which runs DoSearch for that
            // page; writing the same value does not.
            txtCurrentPage.Text = currentPage.ToString();
            lblTotPage.Text = string.Format("/ {0}", TotPages);
            // cboNumMsgsPerPage_SelectedIndexChanged only searches again while this panel is
            // visible.
            pnlResult.Visible = true;

            lblResult.Visible = false;
            colMsgId.Visible = false;
            #endregion // Update Search result infos in grid
        }

        #region Navigation Pane
        /// <summary>
        /// Sets hand cursors and the enabled images. ManagePaging later switches images and enabled
        /// state for each page.
        /// </summary>
        private void InitNavigationPane()
        {
            pbxFirst.Cursor = System.Windows.Forms.Cursors.Hand;
            pbxPrevious.Cursor = System.Windows.Forms.Cursors.Hand;
            pbxNext.Cursor = System.Windows.Forms.Cursors.Hand;
            pbxLast.Cursor = System.Windows.Forms.Cursors.Hand;

            pbxFirst.Image = imgFirst;
            pbxPrevious.Image = imgPrevious;
            pbxNext.Image = imgNext;
            pbxLast.Image = imgLast;
        }
        #endregion // Navigation Pane

        /// <summary>
        /// Replaces the results panel with lblResult. Errors get the Errors_while_getting_data
        /// prefix. An empty message leaves just that prefix for an error, or an empty label for
        /// info.
        /// </summary>
        private void ShowMessage(string message, MessageType type)
        {
            lblResult.Text = string.Empty;
            if (type == MessageType.ERROR)
            {
                lblResult.Text = string.Format("{0}: ", Properties.Resources.Errors_while_getting_data);
            }
            if (!string.IsNullOrEmpty(message))
            {
                lblResult.Text = lblResult.Text + message;
            }
            pnlResult.Visible = false;
            lblResult.Visible = true;

        }
        /// <summary>
        /// Chiamata in fase di aggiornamento dati all'apertura del form Search (ricordare che l'applicazione rimane sempre aperta in tray)
        /// </summary>
        /// <param name="searchNew"></param>
        private void FillSearchWithFormData(Search searchNew)
        {
            // Each call gives the new Search id 0, a fresh Instance and the current time as
            // LastUsed, then copies the form's filters.
            searchNew.Id = 0;
            // A GUID with its dashes removed gives 32 hex characters.
            searchNew.Instance = Guid.NewGuid().ToString().Replace("-", "");
            searchNew.Name = Properties.Resources.New_Outlook_search;
            searchNew.LastUsed = DateTime.Now;
            #region [data dalla UI della SEARCH]
            searchNew.From = txtFrom.Text;
            // Each text operator is 1 when its contains option is checked and 0 otherwise.
            searchNew.FromOperator = rdFromContains.Checked ? 1 : 0;
            searchNew.To = txtTo.Text;
            searchNew.ToOperator = rdToContains.Checked ? 1 : 0;
            searchNew.Subject = txtSubject.Text;
            searchNew.SubjectOperator = rdSubjContains.Checked ? 1 : 0;
            searchNew.Body = txtBody.Text;

            // Unchecked pickers leave both dates null.
            searchNew.DateFrom = null;
            searchNew.DateTo = null;
            // SpecifyKind only relabels the picked local value as UTC without shifting the clock
            // time. Date then drops the time, so a pick at 14:30 becomes midnight UTC on the same
            // calendar day.
            if (dtpFromDate.Checked)
            {
                //Data presente, converto in UTC (il server attende un intervallo in UTC)
                searchNew.DateFrom = DateTime.SpecifyKind(dtpFromDate.Value, DateTimeKind.Utc).Date; //Per il momento imposto l'ora a zero (inizio giornata [ore: 00:00:00]) e la data è convertita in UTC
            }
            if (dtpToDate.Checked)
            {
                //Data presente, converto in UTC (il server attende un intervallo in UTC)
                searchNew.DateTo = DateTime.SpecifyKind(dtpToDate.Value, DateTimeKind.Utc).Date; //Per il momento imposto l'ora a zero (inizio giornata [ore: 00:00:00]) e la data è convertita in UTC
            }


            // The day count is kept as the typed text, and only when it parses as an integer; any
            // other text leaves LastNDays untouched.
            if (!string.IsNullOrEmpty(txtLastNDays.Text))
            {
                int num = 0;
                if (int.TryParse(txtLastNDays.Text, out num))
                {
                    searchNew.LastNDays = txtLastNDays.Text;
                }
            }

            // Encoding: 1 for only with attachments, -1 for only without, 0 when both or neither
            // boxes are checked.
            searchNew.MsgWithAttach = 0;
            if (chkWithAttachment.Checked && !chkWithoutAttachment.Checked)
            {
                searchNew.MsgWithAttach = 1;
            }
            else if (!chkWithAttachment.Checked && chkWithoutAttachment.Checked)
            {
                searchNew.MsgWithAttach = -1;
            }

            // Spam filters use the same three-way encoding; both or neither checked gives 0.
            searchNew.MsgAsSpam = 0;
            if (chkFlaggedAsSpam.Checked && !chkFlaggedAsNotSpam.Checked)
            {
                searchNew.MsgAsSpam = 1; // Solo spam (FlaggedAsSpam = true, IsSpam = true)
            }
            else if (!chkFlaggedAsSpam.Checked && chkFlaggedAsNotSpam.Checked)
            {
                searchNew.MsgAsSpam = -1; // Non spam (flaggedAsSpam = false,  IsSpam = false)
            }
            searchNew.AttachName = string.Empty;
            if (!string.IsNullOrEmpty(txtAttachmentName.Text))
            {
                searchNew.AttachName = txtAttachmentName.Text;
            }
            //Allegati filter string
            string attachSizeOp = "";
            string attachSizeValue = string.Empty;
            string attachSizeUnit = "";
            // Operator code is 1 for "<=" and 2 for ">". Any other item, or no selection, leaves
            // it empty.
            if (cboAttachmentSizeOperator.SelectedItem != null)
            {
                if (cboAttachmentSizeOperator.SelectedItem.ToString() == "<=")
                {
                    attachSizeOp = "1";
                }
                else if (cboAttachmentSizeOperator.SelectedItem.ToString() == ">")
                {
                    attachSizeOp = "2";
                }
            }
            // The size is kept only if it parses as an integer. It is written back from the parsed
            // number, so surrounding spaces are dropped.
            if (!string.IsNullOrEmpty(txtAttachmentSizeValue.Text))
            {
                int num = 0;
                if (int.TryParse(txtAttachmentSizeValue.Text, out num))
                {
                    attachSizeValue = num.ToString();
                }
            }
            // The unit code comes from comparing against the localized resource texts: 1 for
            // Bytes, 2 for KB, 3 for MB.
            if (cboAttachmentSizeUnit.SelectedItem != null)
            {
                if (cboAttachmentSizeUnit.SelectedItem.ToString() == Properties.Resources.Bytes)
                {attachSizeUnit = "1";}
                else if (cboAttachmentSizeUnit.SelectedItem.ToString() == Properties.Resources.KB)
                {attachSizeUnit = "2";}
                else if (cboAttachmentSizeUnit.SelectedItem.ToString() == Properties.Resources.MB)
                {attachSizeUnit = "3";}
            }
            // Example: ">" with 5 and MB gives "2;5;3". With nothing set the result is ";;", since
            // Trim removes only whitespace.
            searchNew.AttachSize = string.Format("{0};{1};{2}", attachSizeOp, attachSizeValue, attachSizeUnit).Trim();
            searchNew.UseFromAsTo = (short)(chkUseFromFieldToSearchRecipentsToo.Checked ? 1 : 0);
            #endregion // data dalla UI della SEARCH
        }

        //Validazione form search
        private bool ValidateSearchData()
        {
            return true;
        }

        /// <summary>
        /// Resetting only rebinds an empty SearchBindingSource; shown results and SearchId stay as
        /// they were.
        /// </summary>
        private void btnResetForm_Click(object sender, EventArgs e)
        {
            InitData();
        }

        private void InitData()
        {
            // Runs both at start-up and on reset, replacing whatever search data the binding
            // source held.
            searchBindingSource.DataSource = new SearchBindingSource(); //Impostata dato search vuoto
        }

        #region Opzioni avanzate
        /// <summary>
        /// Each click on the link shows or hides the advanced options panel.
        /// </summary>
        private void lblAdvancedSearch_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            #region [Avanzate]
            if (pnlAdvancdSearch.Visible == true)
            {
                pnlAdvancdSearch.Visible = false;
            }
            else
            {
                pnlAdvancdSearch.Visible = true;
            }

            #endregion // Avanzate
        }
        #endregion // Opzioni avanzate

        /// <summary>
        /// Downloads the selected message into the temp subfolder of ApplicationDataFolder as a
        /// .msg file and opens it with the program Windows associates with that type. It needs
        /// exactly one selected row. The grid and button stay disabled under a wait cursor until
        /// finally re-enables them.
        /// </summary>
        private void OpenMail()
        {
            if (dgvResult.SelectedRows.Count == 1)
            {
                this.btnOpenMail.Enabled = false;
                dgvResult.Enabled = false;
                this.UseWaitCursor = true;
                dgvResult.Refresh();
                try
                {
                    string getError = string.Empty;
                    bool errorShow = false;
                    DataGridViewRow dgvRow = dgvResult.SelectedRows[0];
                    int msgId = 0;
                    // The id comes from the hidden colMsgId cell; a non-numeric or non-positive id
                    // skips the download without a message.
                    if (Int32.TryParse(dgvRow.Cells[colMsgId.Name].Value.ToString(), out msgId) && msgId > 0)
                    {
                        // A null return counts as failure; otherwise its Result supplies the
                        // message stream.
                        var fileStreamTask = REST.GetMessageFile(CurrentInstance.APIUrl, CurrentInstance.User, CurrentInstance.Password, CurrentInstance.PublicKey, SVNData.rev.ToString(), msgId, ref getError, CurrentInstance.ServerVersion);
                        if (fileStreamTask != null)
                        {
                            // The id plus a new GUID makes every download a new file, so opening
                            // the same message again never overwrites an earlier copy.
                            string fileName = string.Format("{0}_{1}.msg", msgId, Guid.NewGuid());
                            string tempFolder = Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "temp");
                            // Does nothing when the folder already exists.
                            Directory.CreateDirectory(tempFolder);
                            string filePath = Path.Combine(tempFolder, fileName);
                            // Both streams are disposed before Process.Start, so the file is fully
                            // written and closed when it is opened.
                            using (Stream responseStream = fileStreamTask.Result)
                            using (FileStream fs = File.Create(filePath))
                            {
                                responseStream.CopyTo(fs);
                            }
                            Log.write("BRISANEXSearch", "OpenMail", string.Format("Open file: {0}", filePath));
                            Process.Start(filePath);
                        }
                        else
                        {
                            errorShow = true;
                        }
                    }
                    // A failure with no error text shows nothing to the user.
                    if (errorShow && !string.IsNullOrEmpty(getError))
                    {
                        MessageBox.Show(getError);
                        Log.write("BRISANEXSearch", "OpenMail", string.Format("Error opening file: {0}", getError));
                    }
                }
                finally
                {
                    this.btnOpenMail.Enabled = true;
                    dgvResult.Enabled = true;
                    this.UseWaitCursor = false;
                    dgvResult.Refresh();
                }
            }
        }

        /// <summary>
        /// On close, removes the session key from the process-wide MemoryCache, then calls
        /// InitANDShowBRISANEXForms with false and "SearchClosing". A cache exception is only
        /// logged, so that call still runs.
        /// </summary>
        private void BRISANEXSearch_ADXCloseButtonClick(object sender, ADXCloseButtonClickEventArgs e)
        {
            ObjectCache cache = MemoryCache.Default;
            string key = "API_USER_SESSION_KEY";
            //remove item from cache
            try
            {
                cache.Remove(key, null);
            }
            catch (Exception ex)
            {
                Log.write("BRISANEXSearch", "BRISANEXSearch_ADXCloseButtonClick", string.Format("Exception removing session key from memory cache: {0}", ex.Message));
            }
            CurrentInstance.InitANDShowBRISANEXForms(false, "SearchClosing");
        }

        /// <summary>
        /// Creates a new item from a saved .msg, saves it and shows it without blocking. Any
        /// exception, including the null left when the item is not a MailItem, is shown and logged.
        /// </summary>
        private void CreateShowMessageUsingCreateItem(Outlook.Application Application, string path)
        {
            try
            {
                Outlook.MailItem oDraftItem = Application.CreateItemFromTemplate(path) as Outlook.MailItem;
                oDraftItem.Save();
                oDraftItem.Display(false);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.write("BRISANEXSearch", "CreateShowMessageUsingCreateItem", string.Format("Exception displaying mail message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Double-clicking cell content opens the selected row's message.
        /// </summary>
        private void dgvResult_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            OpenMail();
        }

        /// <summary>
        /// Sorting happens on the server. Clicking the current sort column flips the direction; a
        /// new column keeps the current direction and clears the old column's glyph. Example:
        /// sorted by date descending, clicking Date gives ascending, and then clicking From sorts
        /// by From ascending.
        /// </summary>
        private void dgvResult_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (typeof(DataGridViewColumn).IsAssignableFrom(dgvResult.Columns[e.ColumnIndex].GetType()))
            {
                DataGridViewColumn newColumn = dgvResult.Columns[e.ColumnIndex];

                if (_sortColumn == null)
                {
                    // Falls back to the date column when no sort column is set.
                    _sortColumn = dgvResult.Columns["colDate"];
                }
                if (_sortColumn == newColumn)
                {
                    _sortDirection = (_sortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                else
                {
                    _sortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    //Ordino in base al nuovo criterio facendo partire la search dalla pagina 1
                }
                _sortColumn = newColumn;

                try
                {
                    // Sorting restarts at page 1. Exceptions are shown with any inner message, and
                    // the glyph below is set either way.
                    DoSearch(1); //questa gestisce la paginazione (la pagina è ricavata dalla UI, ma per ogni click sull'intestazione della column posso impostarla a 1)
                }
                catch (Exception ex)
                {
                    string innerMessage = ex.InnerException != null ? ex.InnerException.Message : string.Empty;
                    MessageBox.Show(string.Format("{0}: {1}", ex.Message, innerMessage));
                    Log.write("BRISANEXSearch", "dgvResult_ColumnHeaderMouseClick", string.Format("Exception ordering search result: {0}-{1}", ex.Message, innerMessage));
                }
                
                newColumn.HeaderCell.SortGlyphDirection =
                    _sortDirection == ListSortDirection.Ascending ?
                    SortOrder.Ascending : SortOrder.Descending;

            }
        }

        /// <summary>
        /// Runs the search for any positive integer typed or written into the page box, which is
        /// how the arrows and manual entry change pages. Zero, negative numbers and non-numbers are
        /// ignored.
        /// </summary>
        private void txtCurrentPage_TextChanged(object sender, EventArgs e)
        {
            int page = 1;
            if (int.TryParse(txtCurrentPage.Text, out page) && page > 0)
            {
                DoSearch(page);
            }
        }

        /// <summary>
        /// A new page size makes TotPages stale, so it is reset and the search restarts at page 1,
        /// but only while results are shown.
        /// </summary>
        private void cboNumMsgsPerPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            TotPages = -1;
            if (pnlResult.Visible)
            {
                DoSearch(1);
            }
        }

        /// <summary>
        /// When no messages are loaded, rebinds an empty list and shows the results panel only if
        /// the grid still has rows.
        /// </summary>
        private void BRISANEXSearch_Activated(object sender, EventArgs e)
        {
            if (messageBindingSource.Count == 0)
            {
                messageBindingSource.DataSource = new SortableBindingList<MessageBindingSource>();
                pnlResult.Visible = (dgvResult.Rows.Count>0);
            }
        }

        private void btnOpenMail_Click(object sender, EventArgs e)
        {
            OpenMail();
        }

        /// <summary>
        /// Changing the start date clears the last-days count.
        /// </summary>
        private void dtpFromDate_ValueChanged(object sender, EventArgs e)
        {
            txtLastNDays.Text = string.Empty;

        }

        /// <summary>
        /// Changing the end date also clears the last-days count.
        /// </summary>
        private void dtpToDate_ValueChanged(object sender, EventArgs e)
        {
            txtLastNDays.Text = string.Empty;
        }

        /// <summary>
        /// Typing a day count unchecks both date pickers.
        /// </summary>
        private void txtLastNDays_TextChanged(object sender, EventArgs e)
        {
            dtpFromDate.Checked = false;
            dtpToDate.Checked = false;
        }

        /// <summary>
        /// Disposes the designer components, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
