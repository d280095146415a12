namespace BRISANEX.Client.OL
{
    partial class BRISANEXLogin
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cboEndPoint;
        private System.Windows.Forms.Label txtUrl;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.ComboBox cboUsername;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.PictureBox pbxLogo;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlBanner;
        private System.Windows.Forms.Label lblSVNRev;
        private System.Windows.Forms.ImageList brisanexLogo;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BRISANEXLogin));
            this.cboEndPoint = new System.Windows.Forms.ComboBox();
            this.txtUrl = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.cboUsername = new System.Windows.Forms.ComboBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.pbxLogo = new System.Windows.Forms.PictureBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblSVNRev = new System.Windows.Forms.Label();
            this.pnlBanner = new System.Windows.Forms.Panel();
            this.brisanexLogo = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbxLogo)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboEndPoint
            // 
            this.cboEndPoint.FormattingEnabled = true;
            resources.ApplyResources(this.cboEndPoint, "cboEndPoint");
            this.cboEndPoint.Name = "cboEndPoint";
            this.cboEndPoint.SelectedIndexChanged += new System.EventHandler(this.cboEndPoint_SelectedIndexChanged);
            // 
            // txtUrl
            // 
            resources.ApplyResources(this.txtUrl, "txtUrl");
            this.txtUrl.Name = "txtUrl";
            // 
            // lblUsername
            // 
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Name = "lblUsername";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // cboUsername
            // 
            resources.ApplyResources(this.cboUsername, "cboUsername");
            this.cboUsername.Name = "cboUsername";
            this.cboUsername.SelectedIndexChanged += new System.EventHandler(this.cboUsername_SelectedIndexChanged);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnLogin
            // 
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblResult
            // 
            resources.ApplyResources(this.lblResult, "lblResult");
            this.lblResult.Name = "lblResult";
            // 
            // pbxLogo
            // 
            resources.ApplyResources(this.pbxLogo, "pbxLogo");
            this.pbxLogo.Name = "pbxLogo";
            this.pbxLogo.TabStop = false;
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.lblResult);
            this.pnlMain.Controls.Add(this.lblSVNRev);
            this.pnlMain.Controls.Add(this.btnLogin);
            this.pnlMain.Controls.Add(this.cboEndPoint);
            this.pnlMain.Controls.Add(this.txtUrl);
            this.pnlMain.Controls.Add(this.txtPassword);
            this.pnlMain.Controls.Add(this.lblUsername);
            this.pnlMain.Controls.Add(this.cboUsername);
            this.pnlMain.Controls.Add(this.lblPassword);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // lblSVNRev
            // 
            resources.ApplyResources(this.lblSVNRev, "lblSVNRev");
            this.lblSVNRev.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblSVNRev.Name = "lblSVNRev";
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.pnlBanner.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBanner.Controls.Add(this.pbxLogo);
            resources.ApplyResources(this.pnlBanner, "pnlBanner");
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBanner_Paint);
            // 
            // brisanexLogo
            // 
            this.brisanexLogo.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("brisanexLogo.ImageStream")));
            this.brisanexLogo.TransparentColor = System.Drawing.Color.Transparent;
            this.brisanexLogo.Images.SetKeyName(0, "ASM_OLclient_logo.gif");
            this.brisanexLogo.Images.SetKeyName(1, "ASE_OLclient_logo.gif");
            // 
            // BRISANEXLogin
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlBanner);
            this.Controls.Add(this.pnlMain);
            this.Name = "BRISANEXLogin";
            this.ADXCloseButtonClick += new AddinExpress.OL.ADXOlForm.ADXCloseButtonClickEventHandler(this.BRISANEXLogin_ADXCloseButtonClick);
            this.Load += new System.EventHandler(this.BRISANEXLogin_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbxLogo)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlBanner.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
