using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRISANEX.Client.OL
{
    partial class BRISANEXSearch
    {
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelMain = new Panel();
            this.lblFrom = new Label();
            this.txtFrom = new TextBox();
            this.optFromOper = new Panel();
            this.rdFromContains = new RadioButton();
            this.lblFromContains = new Label();
            this.rdFromExact = new RadioButton();
            this.lblFromExact = new Label();
            this.chkUseFromFieldToSearchRecipentsToo = new CheckBox();
            this.lblUseFromFieldToSearchRecipentsToo = new Label();
            this.panelTo = new Panel();
            this.lblTo = new Label();
            this.txtTo = new TextBox();
            this.optToOper = new Panel();
            this.rdToContains = new RadioButton();
            this.lblToContains = new Label();
            this.rdToExact = new RadioButton();
            this.lblToExact = new Label();
            this.lblSubject = new Label();
            this.txtSubject = new TextBox();
            this.optSubjOper = new Panel();
            this.rdSubjContains = new RadioButton();
            this.lblSubjContains = new Label();
            this.rdSubjExact = new RadioButton();
            this.lblSubjExact = new Label();
            this.lblBody = new Label();
            this.txtBody = new TextBox();
            this.btnSearch = new Button();
            this.btnResetForm = new Button();
            this.lblAdvancedSearch = new LinkLabel();
            this.pnlAdvancdSearch = new Panel();
            this.lblFromDate = new Label();
            this.dtpFromDate = new DateTimePicker();
            this.lblToDate = new Label();
            this.dtpToDate = new DateTimePicker();
            this.lblLast = new Label();
            this.txtLastNDays = new TextBox();
            this.lblDays = new Label();
            this.pbxHide = new PictureBox();
            this.panelAttach = new Panel();
            this.grbIncludeMessagesWithAttachment = new GroupBox();
            this.chkWithAttachment = new CheckBox();
            this.lblWithAttachment = new Label();
            this.chkWithoutAttachment = new CheckBox();
            this.lblWithoutAttachment = new Label();
            this.lblAttachmentName = new Label();
            this.txtAttachmentName = new TextBox();
            this.lblAttachmentSize = new Label();
            this.cboAttachmentSizeOperator = new ComboBox();
            this.txtAttachmentSizeValue = new TextBox();
            this.cboAttachmentSizeUnit = new ComboBox();
            this.grbIncludeSpam = new GroupBox();
            this.chkFlaggedAsSpam = new CheckBox();
            this.lblFlaggedAsSpam = new Label();
            this.chkFlaggedAsNotSpam = new CheckBox();
            this.lblFlaggedAsNotSpam = new Label();
            this.lblResult = new Label();
            this.pnlResult = new Panel();
            this.pnlTopRsult = new Panel();
            this.lblResults = new Label();
            this.lblResultPaging = new Label();
            this.pnlNavigationPane = new Panel();
            this.pbxFirst = new PictureBox();
            this.pbxPrevious = new PictureBox();
            this.txtCurrentPage = new TextBox();
            this.lblTotPage = new Label();
            this.pbxNext = new PictureBox();
            this.pbxLast = new PictureBox();
            this.lblView = new Label();
            this.cboNumMsgsPerPage = new ComboBox();
            this.dgvResult = new DataGridView();
            this.btnOpenMail = new Button();
            this.colMsgId = new DataGridViewTextBoxColumn();
            this.colLock = new DataGridViewImageColumn();
            this.colPriority = new DataGridViewImageColumn();
            this.colAttach = new DataGridViewImageColumn();
            this.colFrom = new DataGridViewTextBoxColumn();
            this.colTo = new DataGridViewTextBoxColumn();
            this.colSubject = new DataGridViewTextBoxColumn();
            this.colDate = new DataGridViewTextBoxColumn();
            this.colMsgSize = new DataGridViewTextBoxColumn();
            this.searchBindingSource = new BindingSource(this.components);
            this.messageBindingSource = new BindingSource(this.components);
            ((ISupportInitialize)(this.dgvResult)).BeginInit();
            ((ISupportInitialize)(this.searchBindingSource)).BeginInit();
            ((ISupportInitialize)(this.messageBindingSource)).BeginInit();
            this.SuspendLayout();
            this.searchBindingSource.DataSource = typeof(BRISANEX.Client.OL.SearchBindingSource);
            this.messageBindingSource.DataSource = typeof(BRISANEX.Client.OL.MessageBindingSource);
            // 
            // 
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(760, 180);
            this.panelMain.TabIndex = 0;
            // 
            // 
            this.lblFrom.Location = new Point(10, 13);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new Size(75, 17);
            this.lblFrom.TabIndex = 0;
            this.lblFrom.Text = "From:";
            this.panelMain.Controls.Add(this.lblFrom);
            // 
            // 
            this.txtFrom.Location = new Point(90, 10);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new Size(250, 20);
            this.txtFrom.TabIndex = 1;
            this.panelMain.Controls.Add(this.txtFrom);
            // 
            // 
            this.optFromOper.Location = new Point(350, 8);
            this.optFromOper.Name = "optFromOper";
            this.optFromOper.Size = new Size(200, 24);
            this.optFromOper.TabIndex = 2;
            this.panelMain.Controls.Add(this.optFromOper);
            // 
            // 
            this.rdFromContains.Location = new Point(0, 4);
            this.rdFromContains.Name = "rdFromContains";
            this.rdFromContains.Size = new Size(15, 17);
            this.rdFromContains.TabIndex = 0;
            this.optFromOper.Controls.Add(this.rdFromContains);
            // 
            // 
            this.lblFromContains.Location = new Point(17, 5);
            this.lblFromContains.Name = "lblFromContains";
            this.lblFromContains.Size = new Size(70, 17);
            this.lblFromContains.TabIndex = 1;
            this.lblFromContains.Text = "contains";
            this.optFromOper.Controls.Add(this.lblFromContains);
            // 
            // 
            this.rdFromExact.Location = new Point(90, 4);
            this.rdFromExact.Name = "rdFromExact";
            this.rdFromExact.Size = new Size(15, 17);
            this.rdFromExact.TabIndex = 2;
            this.optFromOper.Controls.Add(this.rdFromExact);
            // 
            // 
            this.lblFromExact.Location = new Point(107, 5);
            this.lblFromExact.Name = "lblFromExact";
            this.lblFromExact.Size = new Size(70, 17);
            this.lblFromExact.TabIndex = 3;
            this.lblFromExact.Text = "exact";
            this.optFromOper.Controls.Add(this.lblFromExact);
            // 
            // 
            this.chkUseFromFieldToSearchRecipentsToo.Location = new Point(90, 36);
            this.chkUseFromFieldToSearchRecipentsToo.Name = "chkUseFromFieldToSearchRecipentsToo";
            this.chkUseFromFieldToSearchRecipentsToo.Size = new Size(15, 17);
            this.chkUseFromFieldToSearchRecipentsToo.TabIndex = 3;
            this.panelMain.Controls.Add(this.chkUseFromFieldToSearchRecipentsToo);
            // 
            // 
            this.lblUseFromFieldToSearchRecipentsToo.Location = new Point(107, 37);
            this.lblUseFromFieldToSearchRecipentsToo.Name = "lblUseFromFieldToSearchRecipentsToo";
            this.lblUseFromFieldToSearchRecipentsToo.Size = new Size(350, 17);
            this.lblUseFromFieldToSearchRecipentsToo.TabIndex = 4;
            this.lblUseFromFieldToSearchRecipentsToo.Text = "Use the From field to search the recipients too";
            this.panelMain.Controls.Add(this.lblUseFromFieldToSearchRecipentsToo);
            // 
            // 
            this.panelTo.Location = new Point(0, 60);
            this.panelTo.Name = "panelTo";
            this.panelTo.Size = new Size(760, 28);
            this.panelTo.TabIndex = 5;
            this.panelMain.Controls.Add(this.panelTo);
            // 
            // 
            this.lblTo.Location = new Point(10, 3);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new Size(75, 17);
            this.lblTo.TabIndex = 0;
            this.lblTo.Text = "To:";
            this.panelTo.Controls.Add(this.lblTo);
            // 
            // 
            this.txtTo.Location = new Point(90, 0);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new Size(250, 20);
            this.txtTo.TabIndex = 1;
            this.panelTo.Controls.Add(this.txtTo);
            // 
            // 
            this.optToOper.Location = new Point(350, 0);
            this.optToOper.Name = "optToOper";
            this.optToOper.Size = new Size(200, 24);
            this.optToOper.TabIndex = 2;
            this.panelTo.Controls.Add(this.optToOper);
            // 
            // 
            this.rdToContains.Location = new Point(0, 2);
            this.rdToContains.Name = "rdToContains";
            this.rdToContains.Size = new Size(15, 17);
            this.rdToContains.TabIndex = 0;
            this.optToOper.Controls.Add(this.rdToContains);
            // 
            // 
            this.lblToContains.Location = new Point(17, 3);
            this.lblToContains.Name = "lblToContains";
            this.lblToContains.Size = new Size(70, 17);
            this.lblToContains.TabIndex = 1;
            this.lblToContains.Text = "contains";
            this.optToOper.Controls.Add(this.lblToContains);
            // 
            // 
            this.rdToExact.Location = new Point(90, 2);
            this.rdToExact.Name = "rdToExact";
            this.rdToExact.Size = new Size(15, 17);
            this.rdToExact.TabIndex = 2;
            this.optToOper.Controls.Add(this.rdToExact);
            // 
            // 
            this.lblToExact.Location = new Point(107, 3);
            this.lblToExact.Name = "lblToExact";
            this.lblToExact.Size = new Size(70, 17);
            this.lblToExact.TabIndex = 3;
            this.lblToExact.Text = "exact";
            this.optToOper.Controls.Add(this.lblToExact);
            // 
            // 
            this.lblSubject.Location = new Point(10, 93);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new Size(75, 17);
            this.lblSubject.TabIndex = 6;
            this.lblSubject.Text = "Subject:";
            this.panelMain.Controls.Add(this.lblSubject);
            // 
            // 
            this.txtSubject.Location = new Point(90, 90);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new Size(250, 20);
            this.txtSubject.TabIndex = 7;
            this.panelMain.Controls.Add(this.txtSubject);
            // 
            // 
            this.optSubjOper.Location = new Point(350, 88);
            this.optSubjOper.Name = "optSubjOper";
            this.optSubjOper.Size = new Size(200, 24);
            this.optSubjOper.TabIndex = 8;
            this.panelMain.Controls.Add(this.optSubjOper);
            // 
            // 
            this.rdSubjContains.Location = new Point(0, 4);
            this.rdSubjContains.Name = "rdSubjContains";
            this.rdSubjContains.Size = new Size(15, 17);
            this.rdSubjContains.TabIndex = 0;
            this.optSubjOper.Controls.Add(this.rdSubjContains);
            // 
            // 
            this.lblSubjContains.Location = new Point(17, 5);
            this.lblSubjContains.Name = "lblSubjContains";
            this.lblSubjContains.Size = new Size(70, 17);
            this.lblSubjContains.TabIndex = 1;
            this.lblSubjContains.Text = "contains";
            this.optSubjOper.Controls.Add(this.lblSubjContains);
            // 
            // 
            this.rdSubjExact.Location = new Point(90, 4);
            this.rdSubjExact.Name = "rdSubjExact";
            this.rdSubjExact.Size = new Size(15, 17);
            this.rdSubjExact.TabIndex = 2;
            this.optSubjOper.Controls.Add(this.rdSubjExact);
            // 
            // 
            this.lblSubjExact.Location = new Point(107, 5);
            this.lblSubjExact.Name = "lblSubjExact";
            this.lblSubjExact.Size = new Size(70, 17);
            this.lblSubjExact.TabIndex = 3;
            this.lblSubjExact.Text = "exact";
            this.optSubjOper.Controls.Add(this.lblSubjExact);
            // 
            // 
            this.lblBody.Location = new Point(10, 121);
            this.lblBody.Name = "lblBody";
            this.lblBody.Size = new Size(75, 17);
            this.lblBody.TabIndex = 9;
            this.lblBody.Text = "Body:";
            this.panelMain.Controls.Add(this.lblBody);
            // 
            // 
            this.txtBody.Location = new Point(90, 118);
            this.txtBody.Name = "txtBody";
            this.txtBody.Size = new Size(250, 20);
            this.txtBody.TabIndex = 10;
            this.panelMain.Controls.Add(this.txtBody);
            // 
            // 
            this.btnSearch.Location = new Point(90, 148);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(80, 25);
            this.btnSearch.TabIndex = 11;
            this.btnSearch.Text = "Search";
            this.panelMain.Controls.Add(this.btnSearch);
            // 
            // 
            this.btnResetForm.Location = new Point(176, 148);
            this.btnResetForm.Name = "btnResetForm";
            this.btnResetForm.Size = new Size(80, 25);
            this.btnResetForm.TabIndex = 12;
            this.btnResetForm.Text = "Reset";
            this.panelMain.Controls.Add(this.btnResetForm);
            // 
            // 
            this.lblAdvancedSearch.Location = new Point(270, 153);
            this.lblAdvancedSearch.Name = "lblAdvancedSearch";
            this.lblAdvancedSearch.Size = new Size(150, 17);
            this.lblAdvancedSearch.TabIndex = 13;
            this.lblAdvancedSearch.Text = "Advanced search";
            this.panelMain.Controls.Add(this.lblAdvancedSearch);
            // 
            // 
            this.pnlAdvancdSearch.Location = new Point(0, 180);
            this.pnlAdvancdSearch.Name = "pnlAdvancdSearch";
            this.pnlAdvancdSearch.Size = new Size(760, 150);
            this.pnlAdvancdSearch.TabIndex = 1;
            // 
            // 
            this.lblFromDate.Location = new Point(10, 8);
            this.lblFromDate.Name = "lblFromDate";
            this.lblFromDate.Size = new Size(75, 17);
            this.lblFromDate.TabIndex = 0;
            this.lblFromDate.Text = "From date:";
            this.pnlAdvancdSearch.Controls.Add(this.lblFromDate);
            // 
            // 
            this.dtpFromDate.Location = new Point(90, 5);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new Size(130, 20);
            this.dtpFromDate.TabIndex = 1;
            this.pnlAdvancdSearch.Controls.Add(this.dtpFromDate);
            this.dtpFromDate.Format = DateTimePickerFormat.Short;
            this.dtpFromDate.ShowCheckBox = true;
            this.dtpFromDate.Checked = false;
            // 
            // 
            this.lblToDate.Location = new Point(230, 8);
            this.lblToDate.Name = "lblToDate";
            this.lblToDate.Size = new Size(55, 17);
            this.lblToDate.TabIndex = 2;
            this.lblToDate.Text = "To date:";
            this.pnlAdvancdSearch.Controls.Add(this.lblToDate);
            // 
            // 
            this.dtpToDate.Location = new Point(290, 5);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new Size(130, 20);
            this.dtpToDate.TabIndex = 3;
            this.pnlAdvancdSearch.Controls.Add(this.dtpToDate);
            this.dtpToDate.Format = DateTimePickerFormat.Short;
            this.dtpToDate.ShowCheckBox = true;
            this.dtpToDate.Checked = false;
            // 
            // 
            this.lblLast.Location = new Point(430, 8);
            this.lblLast.Name = "lblLast";
            this.lblLast.Size = new Size(45, 17);
            this.lblLast.TabIndex = 4;
            this.lblLast.Text = "or last";
            this.pnlAdvancdSearch.Controls.Add(this.lblLast);
            // 
            // 
            this.txtLastNDays.Location = new Point(478, 5);
            this.txtLastNDays.Name = "txtLastNDays";
            this.txtLastNDays.Size = new Size(40, 20);
            this.txtLastNDays.TabIndex = 5;
            this.pnlAdvancdSearch.Controls.Add(this.txtLastNDays);
            // 
            // 
            this.lblDays.Location = new Point(522, 8);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new Size(40, 17);
            this.lblDays.TabIndex = 6;
            this.lblDays.Text = "days";
            this.pnlAdvancdSearch.Controls.Add(this.lblDays);
            // 
            // 
            this.pbxHide.Location = new Point(735, 5);
            this.pbxHide.Name = "pbxHide";
            this.pbxHide.Size = new Size(16, 16);
            this.pbxHide.TabIndex = 7;
            this.pnlAdvancdSearch.Controls.Add(this.pbxHide);
            this.pbxHide.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // 
            this.panelAttach.Location = new Point(0, 32);
            this.panelAttach.Name = "panelAttach";
            this.panelAttach.Size = new Size(760, 112);
            this.panelAttach.TabIndex = 8;
            this.pnlAdvancdSearch.Controls.Add(this.panelAttach);
            // 
            // 
            this.grbIncludeMessagesWithAttachment.Location = new Point(10, 0);
            this.grbIncludeMessagesWithAttachment.Name = "grbIncludeMessagesWithAttachment";
            this.grbIncludeMessagesWithAttachment.Size = new Size(470, 108);
            this.grbIncludeMessagesWithAttachment.TabIndex = 0;
            this.grbIncludeMessagesWithAttachment.Text = "Attachments";
            this.panelAttach.Controls.Add(this.grbIncludeMessagesWithAttachment);
            // 
            // 
            this.chkWithAttachment.Location = new Point(10, 20);
            this.chkWithAttachment.Name = "chkWithAttachment";
            this.chkWithAttachment.Size = new Size(15, 17);
            this.chkWithAttachment.TabIndex = 0;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.chkWithAttachment);
            // 
            // 
            this.lblWithAttachment.Location = new Point(27, 21);
            this.lblWithAttachment.Name = "lblWithAttachment";
            this.lblWithAttachment.Size = new Size(120, 17);
            this.lblWithAttachment.TabIndex = 1;
            this.lblWithAttachment.Text = "with attachment";
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.lblWithAttachment);
            // 
            // 
            this.chkWithoutAttachment.Location = new Point(160, 20);
            this.chkWithoutAttachment.Name = "chkWithoutAttachment";
            this.chkWithoutAttachment.Size = new Size(15, 17);
            this.chkWithoutAttachment.TabIndex = 2;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.chkWithoutAttachment);
            // 
            // 
            this.lblWithoutAttachment.Location = new Point(177, 21);
            this.lblWithoutAttachment.Name = "lblWithoutAttachment";
            this.lblWithoutAttachment.Size = new Size(140, 17);
            this.lblWithoutAttachment.TabIndex = 3;
            this.lblWithoutAttachment.Text = "without attachment";
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.lblWithoutAttachment);
            // 
            // 
            this.lblAttachmentName.Location = new Point(10, 50);
            this.lblAttachmentName.Name = "lblAttachmentName";
            this.lblAttachmentName.Size = new Size(105, 17);
            this.lblAttachmentName.TabIndex = 4;
            this.lblAttachmentName.Text = "Attachment name:";
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.lblAttachmentName);
            // 
            // 
            this.txtAttachmentName.Location = new Point(120, 47);
            this.txtAttachmentName.Name = "txtAttachmentName";
            this.txtAttachmentName.Size = new Size(200, 20);
            this.txtAttachmentName.TabIndex = 5;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.txtAttachmentName);
            // 
            // 
            this.lblAttachmentSize.Location = new Point(10, 78);
            this.lblAttachmentSize.Name = "lblAttachmentSize";
            this.lblAttachmentSize.Size = new Size(105, 17);
            this.lblAttachmentSize.TabIndex = 6;
            this.lblAttachmentSize.Text = "Attachment size:";
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.lblAttachmentSize);
            // 
            // 
            this.cboAttachmentSizeOperator.Location = new Point(120, 75);
            this.cboAttachmentSizeOperator.Name = "cboAttachmentSizeOperator";
            this.cboAttachmentSizeOperator.Size = new Size(50, 21);
            this.cboAttachmentSizeOperator.TabIndex = 7;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.cboAttachmentSizeOperator);
            this.cboAttachmentSizeOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // 
            this.txtAttachmentSizeValue.Location = new Point(175, 75);
            this.txtAttachmentSizeValue.Name = "txtAttachmentSizeValue";
            this.txtAttachmentSizeValue.Size = new Size(60, 20);
            this.txtAttachmentSizeValue.TabIndex = 8;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.txtAttachmentSizeValue);
            // 
            // 
            this.cboAttachmentSizeUnit.Location = new Point(240, 75);
            this.cboAttachmentSizeUnit.Name = "cboAttachmentSizeUnit";
            this.cboAttachmentSizeUnit.Size = new Size(80, 21);
            this.cboAttachmentSizeUnit.TabIndex = 9;
            this.grbIncludeMessagesWithAttachment.Controls.Add(this.cboAttachmentSizeUnit);
            this.cboAttachmentSizeUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // 
            this.grbIncludeSpam.Location = new Point(490, 0);
            this.grbIncludeSpam.Name = "grbIncludeSpam";
            this.grbIncludeSpam.Size = new Size(220, 108);
            this.grbIncludeSpam.TabIndex = 1;
            this.grbIncludeSpam.Text = "Spam";
            this.panelAttach.Controls.Add(this.grbIncludeSpam);
            // 
            // 
            this.chkFlaggedAsSpam.Location = new Point(10, 20);
            this.chkFlaggedAsSpam.Name = "chkFlaggedAsSpam";
            this.chkFlaggedAsSpam.Size = new Size(15, 17);
            this.chkFlaggedAsSpam.TabIndex = 0;
            this.grbIncludeSpam.Controls.Add(this.chkFlaggedAsSpam);
            // 
            // 
            this.lblFlaggedAsSpam.Location = new Point(27, 21);
            this.lblFlaggedAsSpam.Name = "lblFlaggedAsSpam";
            this.lblFlaggedAsSpam.Size = new Size(180, 17);
            this.lblFlaggedAsSpam.TabIndex = 1;
            this.lblFlaggedAsSpam.Text = "flagged as spam";
            this.grbIncludeSpam.Controls.Add(this.lblFlaggedAsSpam);
            // 
            // 
            this.chkFlaggedAsNotSpam.Location = new Point(10, 45);
            this.chkFlaggedAsNotSpam.Name = "chkFlaggedAsNotSpam";
            this.chkFlaggedAsNotSpam.Size = new Size(15, 17);
            this.chkFlaggedAsNotSpam.TabIndex = 2;
            this.grbIncludeSpam.Controls.Add(this.chkFlaggedAsNotSpam);
            // 
            // 
            this.lblFlaggedAsNotSpam.Location = new Point(27, 46);
            this.lblFlaggedAsNotSpam.Name = "lblFlaggedAsNotSpam";
            this.lblFlaggedAsNotSpam.Size = new Size(180, 17);
            this.lblFlaggedAsNotSpam.TabIndex = 3;
            this.lblFlaggedAsNotSpam.Text = "not flagged as spam";
            this.grbIncludeSpam.Controls.Add(this.lblFlaggedAsNotSpam);
            // 
            // 
            this.lblResult.Location = new Point(0, 330);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(760, 30);
            this.lblResult.TabIndex = 2;
            // 
            // 
            this.pnlResult.Location = new Point(0, 360);
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Size = new Size(760, 300);
            this.pnlResult.TabIndex = 3;
            // 
            // 
            this.pnlTopRsult.Location = new Point(0, 0);
            this.pnlTopRsult.Name = "pnlTopRsult";
            this.pnlTopRsult.Size = new Size(760, 30);
            this.pnlTopRsult.TabIndex = 0;
            this.pnlResult.Controls.Add(this.pnlTopRsult);
            // 
            // 
            this.lblResults.Location = new Point(10, 7);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new Size(60, 17);
            this.lblResults.TabIndex = 0;
            this.lblResults.Text = "Results:";
            this.pnlTopRsult.Controls.Add(this.lblResults);
            // 
            // 
            this.lblResultPaging.Location = new Point(72, 7);
            this.lblResultPaging.Name = "lblResultPaging";
            this.lblResultPaging.Size = new Size(200, 17);
            this.lblResultPaging.TabIndex = 1;
            this.lblResultPaging.Text = "{0} - {1} of {2}";
            this.pnlTopRsult.Controls.Add(this.lblResultPaging);
            // 
            // 
            this.pnlNavigationPane.Location = new Point(300, 3);
            this.pnlNavigationPane.Name = "pnlNavigationPane";
            this.pnlNavigationPane.Size = new Size(190, 24);
            this.pnlNavigationPane.TabIndex = 2;
            this.pnlTopRsult.Controls.Add(this.pnlNavigationPane);
            // 
            // 
            this.pbxFirst.Location = new Point(0, 4);
            this.pbxFirst.Name = "pbxFirst";
            this.pbxFirst.Size = new Size(16, 16);
            this.pbxFirst.TabIndex = 0;
            this.pnlNavigationPane.Controls.Add(this.pbxFirst);
            this.pbxFirst.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // 
            this.pbxPrevious.Location = new Point(20, 4);
            this.pbxPrevious.Name = "pbxPrevious";
            this.pbxPrevious.Size = new Size(16, 16);
            this.pbxPrevious.TabIndex = 1;
            this.pnlNavigationPane.Controls.Add(this.pbxPrevious);
            this.pbxPrevious.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // 
            this.txtCurrentPage.Location = new Point(42, 1);
            this.txtCurrentPage.Name = "txtCurrentPage";
            this.txtCurrentPage.Size = new Size(40, 20);
            this.txtCurrentPage.TabIndex = 2;
            this.pnlNavigationPane.Controls.Add(this.txtCurrentPage);
            // 
            // 
            this.lblTotPage.Location = new Point(86, 5);
            this.lblTotPage.Name = "lblTotPage";
            this.lblTotPage.Size = new Size(50, 17);
            this.lblTotPage.TabIndex = 3;
            this.lblTotPage.Text = "/ 1";
            this.pnlNavigationPane.Controls.Add(this.lblTotPage);
            // 
            // 
            this.pbxNext.Location = new Point(140, 4);
            this.pbxNext.Name = "pbxNext";
            this.pbxNext.Size = new Size(16, 16);
            this.pbxNext.TabIndex = 4;
            this.pnlNavigationPane.Controls.Add(this.pbxNext);
            this.pbxNext.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // 
            this.pbxLast.Location = new Point(160, 4);
            this.pbxLast.Name = "pbxLast";
            this.pbxLast.Size = new Size(16, 16);
            this.pbxLast.TabIndex = 5;
            this.pnlNavigationPane.Controls.Add(this.pbxLast);
            this.pbxLast.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // 
            this.lblView.Location = new Point(560, 7);
            this.lblView.Name = "lblView";
            this.lblView.Size = new Size(40, 17);
            this.lblView.TabIndex = 3;
            this.lblView.Text = "View";
            this.pnlTopRsult.Controls.Add(this.lblView);
            // 
            // 
            this.cboNumMsgsPerPage.Location = new Point(600, 4);
            this.cboNumMsgsPerPage.Name = "cboNumMsgsPerPage";
            this.cboNumMsgsPerPage.Size = new Size(60, 21);
            this.cboNumMsgsPerPage.TabIndex = 4;
            this.pnlTopRsult.Controls.Add(this.cboNumMsgsPerPage);
            this.cboNumMsgsPerPage.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // 
            this.dgvResult.Location = new Point(10, 34);
            this.dgvResult.Name = "dgvResult";
            this.dgvResult.Size = new Size(740, 150);
            this.dgvResult.TabIndex = 1;
            this.pnlResult.Controls.Add(this.dgvResult);
            // 
            // 
            this.btnOpenMail.Location = new Point(10, 190);
            this.btnOpenMail.Name = "btnOpenMail";
            this.btnOpenMail.Size = new Size(80, 25);
            this.btnOpenMail.TabIndex = 2;
            this.btnOpenMail.Text = "Open";
            this.pnlResult.Controls.Add(this.btnOpenMail);
            this.cboAttachmentSizeOperator.Items.AddRange(new object[] { "", "<=", ">" });
            this.cboAttachmentSizeUnit.Items.AddRange(new object[] { "", Properties.Resources.Bytes, Properties.Resources.KB, Properties.Resources.MB });
            this.lblResult.Dock = DockStyle.Top;
            this.lblResult.Padding = new Padding(10, 8, 0, 0);
            this.pnlResult.Dock = DockStyle.Fill;
            this.pnlResult.AutoScroll = true;
            this.pnlAdvancdSearch.Dock = DockStyle.Top;
            this.panelMain.Dock = DockStyle.Top;
            this.pnlTopRsult.Dock = DockStyle.Top;
            this.lblAdvancedSearch.AutoSize = true;
            this.lblResultPaging.AutoSize = true;
            this.lblTotPage.AutoSize = true;
            this.dgvResult.AllowUserToAddRows = false;
            this.dgvResult.AllowUserToDeleteRows = false;
            this.dgvResult.AutoGenerateColumns = false;
            this.dgvResult.ReadOnly = true;
            this.dgvResult.RowHeadersVisible = false;
            this.dgvResult.MultiSelect = false;
            this.dgvResult.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvResult.Columns.AddRange(new DataGridViewColumn[] { this.colMsgId, this.colLock, this.colPriority, this.colAttach, this.colFrom, this.colTo, this.colSubject, this.colDate, this.colMsgSize });
            this.dgvResult.DataSource = this.messageBindingSource;
            this.colMsgId.DataPropertyName = "Id";
            this.colMsgId.HeaderText = "Id";
            this.colMsgId.Name = "colMsgId";
            this.colMsgId.Width = 40;
            this.colLock.DataPropertyName = "IsLocked";
            this.colLock.HeaderText = "";
            this.colLock.Name = "colLock";
            this.colLock.Width = 24;
            this.colPriority.DataPropertyName = "Priority";
            this.colPriority.HeaderText = "";
            this.colPriority.Name = "colPriority";
            this.colPriority.Width = 24;
            this.colAttach.DataPropertyName = "HasAttacments";
            this.colAttach.HeaderText = "";
            this.colAttach.Name = "colAttach";
            this.colAttach.Width = 24;
            this.colFrom.DataPropertyName = "From";
            this.colFrom.HeaderText = "From";
            this.colFrom.Name = "colFrom";
            this.colFrom.Width = 150;
            this.colTo.DataPropertyName = "To";
            this.colTo.HeaderText = "To";
            this.colTo.Name = "colTo";
            this.colTo.Width = 150;
            this.colSubject.DataPropertyName = "Subject";
            this.colSubject.HeaderText = "Subject";
            this.colSubject.Name = "colSubject";
            this.colSubject.Width = 200;
            this.colDate.DataPropertyName = "Date";
            this.colDate.HeaderText = "Date";
            this.colDate.Name = "colDate";
            this.colDate.Width = 110;
            this.colMsgSize.DataPropertyName = "Size";
            this.colMsgSize.HeaderText = "Size";
            this.colMsgSize.Name = "colMsgSize";
            this.colMsgSize.Width = 50;
            this.colDate.DefaultCellStyle.Format = "g";
            this.txtFrom.DataBindings.Add(new Binding("Text", this.searchBindingSource, "From", true, DataSourceUpdateMode.Never));
            this.rdFromContains.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "fromContains", true, DataSourceUpdateMode.Never));
            this.rdFromExact.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "fromExact", true, DataSourceUpdateMode.Never));
            this.txtTo.DataBindings.Add(new Binding("Text", this.searchBindingSource, "To", true, DataSourceUpdateMode.Never));
            this.rdToContains.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "toContains", true, DataSourceUpdateMode.Never));
            this.rdToExact.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "toExact", true, DataSourceUpdateMode.Never));
            this.txtSubject.DataBindings.Add(new Binding("Text", this.searchBindingSource, "Subject", true, DataSourceUpdateMode.Never));
            this.rdSubjContains.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "sbjContains", true, DataSourceUpdateMode.Never));
            this.rdSubjExact.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "sbjExact", true, DataSourceUpdateMode.Never));
            this.txtBody.DataBindings.Add(new Binding("Text", this.searchBindingSource, "Body", true, DataSourceUpdateMode.Never));
            this.txtLastNDays.DataBindings.Add(new Binding("Text", this.searchBindingSource, "LastNDays", true, DataSourceUpdateMode.Never));
            this.chkWithAttachment.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "WithAttach", true, DataSourceUpdateMode.Never));
            this.chkWithoutAttachment.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "WithoutAttach", true, DataSourceUpdateMode.Never));
            this.chkFlaggedAsSpam.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "Spam", true, DataSourceUpdateMode.Never));
            this.chkFlaggedAsNotSpam.DataBindings.Add(new Binding("Checked", this.searchBindingSource, "NotSpam", true, DataSourceUpdateMode.Never));
            this.txtAttachmentName.DataBindings.Add(new Binding("Text", this.searchBindingSource, "AttachName", true, DataSourceUpdateMode.Never));
            this.cboAttachmentSizeOperator.DataBindings.Add(new Binding("Text", this.searchBindingSource, "AttachmentOperator", true, DataSourceUpdateMode.Never));
            this.txtAttachmentSizeValue.DataBindings.Add(new Binding("Text", this.searchBindingSource, "AttachmentSize", true, DataSourceUpdateMode.Never));
            this.cboAttachmentSizeUnit.DataBindings.Add(new Binding("Text", this.searchBindingSource, "AttachmentUnit", true, DataSourceUpdateMode.Never));
            this.pbxFirst.Click += new EventHandler(this.pbxFirst_Click);
            this.pbxPrevious.Click += new EventHandler(this.pbxPrevious_Click);
            this.pbxNext.Click += new EventHandler(this.pbxNext_Click);
            this.pbxLast.Click += new EventHandler(this.pbxLast_Click);
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.btnResetForm.Click += new EventHandler(this.btnResetForm_Click);
            this.lblAdvancedSearch.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblAdvancedSearch_LinkClicked);
            this.dgvResult.CellContentDoubleClick += new DataGridViewCellEventHandler(this.dgvResult_CellContentDoubleClick);
            this.dgvResult.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dgvResult_ColumnHeaderMouseClick);
            this.txtCurrentPage.TextChanged += new EventHandler(this.txtCurrentPage_TextChanged);
            this.cboNumMsgsPerPage.SelectedIndexChanged += new EventHandler(this.cboNumMsgsPerPage_SelectedIndexChanged);
            this.btnOpenMail.Click += new EventHandler(this.btnOpenMail_Click);
            this.dtpFromDate.ValueChanged += new EventHandler(this.dtpFromDate_ValueChanged);
            this.dtpToDate.ValueChanged += new EventHandler(this.dtpToDate_ValueChanged);
            this.txtLastNDays.TextChanged += new EventHandler(this.txtLastNDays_TextChanged);
            // 
            // BRISANEXSearch
            // 
            this.ClientSize = new Size(760, 600);
            this.Controls.Add(this.pnlResult);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.pnlAdvancdSearch);
            this.Controls.Add(this.panelMain);
            this.Name = "BRISANEXSearch";
            this.Text = "Search";
            this.ADXCloseButtonClick += new AddinExpress.OL.ADXOlForm.ADXCloseButtonClickEventHandler(this.BRISANEXSearch_ADXCloseButtonClick);
            this.Activated += new System.EventHandler(this.BRISANEXSearch_Activated);
            ((ISupportInitialize)(this.dgvResult)).EndInit();
            ((ISupportInitialize)(this.searchBindingSource)).EndInit();
            ((ISupportInitialize)(this.messageBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
