/*
 * Drives a login panel inside an Outlook add-in form. Saved endpoint URLs and user logins are read
 * from an encrypted file into _entryPoints and shown in two linked combo boxes. The login button
 * checks URL, username and password, fetches a public key and the server version, then calls the
 * API login. On success it writes the credentials back with the used endpoint and user moved to
 * the front, clears .msg files from the temp folder, copies the session data into the shared
 * AddinModule and asks it to show the main forms. _currentEntryPoint is set by the endpoint combo
 * and read by the username combo.
 */
using AddinExpress.MSO;
using AddinExpress.OL;
using BRISANEX.API.Base;
using BRISANEX.API.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Caching;
using System.Windows.Forms;

namespace BRISANEX.Client.OL
{
    public partial class BRISANEXLogin : ADXOlForm
    {
        /// <summary>
        /// Shared add-in module cast with "as", so it is null when the running add-in instance is
        /// not an AddinModule.
        /// </summary>
        static public AddinModule CurrentInstance
        {
            get
            {
                return ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        /// <summary>
        /// Saved endpoints in most-recently-used order: SaveCredential puts the endpoint just used
        /// first, and InitData lists them in the combo in this order.
        /// </summary>
        List<EntryPoint> _entryPoints;
        /// <summary>
        /// Endpoint whose URL matched the last selection in the endpoint combo; its UserLogins fill
        /// the username combo and supply the password lookup.
        /// </summary>
        EntryPoint _currentEntryPoint;

        /// <summary>
        /// Encrypted credentials file named after the application, e.g. "BRISANEX.Client.OL.cfg",
        /// inside the application data folder.
        /// </summary>
        private string UserCredentialsFile
        {
            get
            {
                return Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, string.Format("{0}.cfg", Config.ApplicationName));
            }
        }

        public BRISANEXLogin()
        {
            InitializeComponent();
            // InitData fills controls created by InitializeComponent, so it must run after it.
            InitData();
        }

        private void InitData()
        {
            Log.write("BRISANEXLogin", "InitData", "Init login form");
            // The acronym picks the banner colour and logo: "ASM" takes the first image of the
            // list, every other value the second, matching the key order set in
            // InitializeComponent.
            switch (CurrentInstance.AppAcronym)
            {
                case "ASM":
                    this.pnlBanner.BackColor = System.Drawing.Color.FromArgb(8, 95, 184);
                    this.pbxLogo.Image = this.brisanexLogo.Images[0];
                    break;
                default:
                    this.pnlBanner.BackColor = System.Drawing.Color.FromArgb(165, 197, 226);
                    this.pbxLogo.Image = this.brisanexLogo.Images[1];
                    break;
            }

            this.Tag = false;
            this._entryPoints = new List<EntryPoint>();
            // Without the file the list stays empty, so both combos start empty and the user types
            // URL and username.
            if (File.Exists(UserCredentialsFile))
            {
                this._entryPoints = BRISANEXUserCredentials.DecryptAndDeserialize(UserCredentialsFile, Config.CryptKey);
            }

            this.cboEndPoint.Items.Clear();
            foreach (EntryPoint endPoint in this._entryPoints)
            {
                this.cboEndPoint.Items.Add(endPoint.EPUrl);
            }
            // Setting index 0 fires cboEndPoint_SelectedIndexChanged, which fills the username
            // combo and, through its handler, the password box for the first saved login.
            if (this.cboEndPoint.Items.Count > 0)
            {
                this.cboEndPoint.SelectedIndex = 0;
            }
         }
        #region event handlers
        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Cleared first so only the message of the check that fails in this attempt is shown.
            lblResult.Text = string.Empty;

            bool success = true;

            string url = string.Empty;
            string username = string.Empty;

            success = success && CheckUrl(cboEndPoint, out url) && TestUri(ref url);
            success = success && CheckUsername(cboUsername, out username);
            success = success && CheckPassword(txtPassword);

            if (success)
            {
                // The button is disabled and a wait cursor shown while the REST calls below run;
                // both are restored after the result is shown.
                this.btnLogin.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                string publicKey;
                string result;

                bool loginSuccess = false;
                bool capabilitySuccess = false;

                // The client revision from SVNData.rev is sent with each call. Only ERR_OK
                // continues; ERR_NO_PUBLICKEY gets its own message, and any other code leaves
                // result as GetPublicKey filled it.
                var attemptResult = REST.GetPublicKey(url, SVNData.rev.ToString(), out publicKey, out result);
                if (attemptResult == (int)REST.ERRCodes.ERR_OK)
                {
                    CurrentInstance.PublicKey = publicKey;
                    Log.write("BRISANEXLogin", "btnLogin_Click", string.Format("PublicKey -> {0}", CurrentInstance.PublicKey));
                    CurrentInstance.ServerVersion = REST.GetServerVersion(url, SVNData.rev.ToString(), ref result);
                    Log.write("BRISANEXLogin", "btnLogin_Click", string.Format("ServerVersion -> {0}", CurrentInstance.ServerVersion));
                    // Servers reporting a version below 3 are refused with a message naming this
                    // client's revision and date; loginSuccess stays false, so that message is
                    // displayed.
                    if (CurrentInstance.ServerVersion < 3)
                    {
                        string rev = string.Format("{0} ( {1} )", SVNData.rev, SVNData.date.ToString("dd MMM yyyy"));
                        result = string.Format(Properties.Resources.Server_not_compatible, rev);
                    }
                    else
                    {
                        if (attemptResult == (int)REST.ERRCodes.ERR_OK)
                        {
                            User user = null;
                            string password = txtPassword.Text;
                            // The login call takes the public key and server version fetched
                            // above; on ERR_OK the returned user decides the search capability.
                            var endPointLoginAttempt = REST.APILogin(url, username, password, publicKey, SVNData.rev.ToString(), CurrentInstance.ServerVersion, ref user, ref result);
                            if (endPointLoginAttempt == (int)REST.ERRCodes.ERR_OK)
                            {
                                loginSuccess = true;
                                capabilitySuccess = user.userCanSearch;
                                // Credentials are saved and the temp folder cleared on every
                                // successful login, even when the user lacks search capability.
                                SaveCredential(url, username, password);
                                CleanTempFolder();
                                // These values on the shared instance are what later REST calls
                                // use.
                                CurrentInstance.APIUrl = url;
                                CurrentInstance.User = username;
                                //pass the current password for the REST library
                                CurrentInstance.Password = password;
                                CurrentInstance.UserNumMessagesPerPage = user.numMessagesPerPage;
                                CurrentInstance.UserCanSearch = user.userCanSearch;
                            }
                            else
                            {
                                // Any failed login code is replaced by the generic not-authorized
                                // text, discarding what APILogin wrote into result.
                                result = Properties.Resources.Not_autorized_error;
                            }
                        }
                    }
                }
                else if (attemptResult == (int)REST.ERRCodes.ERR_NO_PUBLICKEY) //error obtaining public key
                {
                    result = Properties.Resources.No_publick_key_error;
                    Log.write("BRISANEXLogin", "btnLogin_Click", string.Format("Error getting publick key -> {0}", result));
                }


                // Three outcomes: full success opens the main forms; a failed login shows result;
                // a login without search capability shows the No_Capabilities text with the
                // username.
                if (loginSuccess && capabilitySuccess)
                {
                    CurrentInstance.InitANDShowBRISANEXForms(true, null);
                }
                else if (!loginSuccess)
                {
                    this.lblResult.Text = result;
                    Log.write("BRISANEXLogin", "btnLogin_Click", string.Format("User is not logged in -> {0}",result));
                }
                else if (!capabilitySuccess)
                {
                    var message = string.Format(Properties.Resources.No_Capabilities, username);
                    this.lblResult.Text = message;
                    Log.write("BRISANEXLogin", "btnLogin_Click", string.Format("User has't capability to search -> {0}", message));
                }
                this.btnLogin.Enabled = true;
                this.Cursor = Cursors.Default;
            }
        }

        private bool CheckPassword(TextBox txtPassword)
        {
            // Only emptiness is checked here; the password itself is read again from the box
            // before the login call.
            if (string.IsNullOrEmpty(txtPassword.Text))
            {
                lblResult.Text = Properties.Resources.Password_is_mandatory;
                return false;
            }
            return true;
        }

        private bool CheckUsername(ComboBox cboUsername , out string username)
        {
            username = string.Empty;
            string user = string.Empty;
            // A selected saved username is used first; otherwise the typed text is taken.
            if (cboUsername.SelectedItem != null)
            {
                user = cboUsername.SelectedItem.ToString();
            }
            else
            {
                user = cboUsername.Text;
            }
            if (string.IsNullOrEmpty(user))
            {
                lblResult.Text = Properties.Resources.Username_is_mandatory;
                return false;
            }
            else
            {
                username = user;
            }   
            return true;
        }

        private bool CheckUrl(ComboBox cboEndPoint, out string url)
        {
            url = string.Empty;

            string endPoint = string.Empty;
            // Same rule as CheckUsername: selected item first, typed text otherwise.
            if (cboEndPoint.SelectedItem != null)
            {
                endPoint = cboEndPoint.SelectedItem.ToString();
            }
            else
            {
                endPoint = cboEndPoint.Text;
            }

            if (string.IsNullOrEmpty(endPoint))
            {
                lblResult.Text = Properties.Resources.URL_is_mandatory;
                return false;
            }
            else
            {
                url = endPoint;
            }
            
            return true;
        }

        private bool TestUri(ref string uriString)
        {
            // An empty string fails without setting a message; in the login flow CheckUrl has
            // already rejected empty input with its own text.
            if (string.IsNullOrEmpty(uriString))
                return false;
            
            uriString = uriString.Replace('\\', '/');

            if (!uriString.EndsWith("/"))
            {
                uriString = uriString + "/";
            }

            bool isUrlWellFormed = Uri.IsWellFormedUriString(uriString, UriKind.Absolute);
            if (isUrlWellFormed)
            {
                isUrlWellFormed = uriString.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) || uriString.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase);
            }
            if (!isUrlWellFormed)
            {
                lblResult.Text = Properties.Resources.URL_is_malformed;
                return false;
            }
            else
            {
                return isUrlWellFormed;
            }
        }

        private void CleanTempFolder()
        {
            var tempFolder = Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "temp");
            // CreateDirectory does nothing when the folder exists, so GetFiles never sees a
            // missing directory.
            Directory.CreateDirectory(tempFolder);
            var attachments = new DirectoryInfo(tempFolder).GetFiles("*.msg");
            foreach (FileInfo f in attachments)
            {
                // Each delete is tried on its own, so a file that cannot be deleted is logged and
                // the remaining files are still processed.
                try
                {
                    f.Delete();
                    Log.write("BRISANEXLogin", "CleanTempFolder", " -> OK");
                }
                catch (Exception e)
                {
                    Log.write("BRISANEXLogin", "CleanTempFolder", string.Format("Exception cleaning temp folder: {0}", e.Message));
                }
            }
        }

        /// <summary>
        /// Moves the used endpoint and user to the front and rewrites the file. Example: list [A,
        /// B, C] and a login on B with new user u gives B.UserLogins [u, old logins...] and list
        /// [B, A, C]; a new URL D becomes "EP_4" and the list [D, A, B, C].
        /// </summary>
        private void SaveCredential(string URL, string username, string password)
        {
            Log.write("BRISANEXLogin", "SaveCredential", "saving...");
            EntryPoint endPoint = null;

            int numEntries = this._entryPoints.Count;

            EntryPoint entry = this._entryPoints.Find(x => (x.EPUrl == URL));
            if (entry == null) //enpoint not exist
            {
                //create new endpoint and put at first position
                endPoint = new EntryPoint();
                endPoint.Name = string.Format("EP_{0}",  numEntries + 1);
                endPoint.EPUrl = URL;
                endPoint.UserLogins = new List<UserLogin>();
                endPoint.UserLogins.Add(new UserLogin() { Username = username, Password = password });
            }
            else
            {
                //endpoint exists
                UserLogin newLogin = null;
                List<UserLogin> _orderedLogins = new List<UserLogin>();
                //manage userlogin
                UserLogin user = entry.UserLogins.Find(u => (u.Username == username));
                if (user == null) // user not exist
                {
                    newLogin = new UserLogin() { Username = username, Password = password };
                }
                else
                {
                    // An existing user keeps its entry; only the password is replaced with the one
                    // that just worked.
                    user.Password = password;
                }
               
                if (newLogin != null)
                {
                    _orderedLogins.Add(newLogin);
                    _orderedLogins.AddRange(entry.UserLogins);
                }
                else
                {
                    // The existing login goes first, then the rest in their old order with it
                    // skipped, so no duplicate is added.
                    _orderedLogins.Add(user);
                    foreach (UserLogin login in entry.UserLogins)
                    {
                        if (login != user)
                        {
                            _orderedLogins.Add(login);
                        }
                    }
                }
                //store ordered login
                entry.UserLogins = _orderedLogins;
                
            }

            List<EntryPoint> _orderedList = new List<EntryPoint>();
            if (endPoint != null)
            {
                _orderedList.Add(endPoint);
                _orderedList.AddRange(this._entryPoints);
            }
            else
            {
                _orderedList.Add(entry);
                foreach (EntryPoint ep in this._entryPoints)
                {
                    if (ep != entry)
                    {
                        _orderedList.Add(ep);
                    }
                }
            }
            this._entryPoints = _orderedList;
            // The whole list is encrypted and rewritten on each save, not appended.
            BRISANEXUserCredentials.EncryptAndSerialize(UserCredentialsFile, this._entryPoints, Config.CryptKey);
            Log.write("BRISANEXLogin", "SaveCredential", "done!");
        }

        private void cboEndPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When several endpoints share the URL the last one wins; with no match the logins
            // list stays empty and the username combo is cleared.
            var selected = ((ComboBox)sender).SelectedItem.ToString();
            var logins = new List<UserLogin>();
            foreach(EntryPoint entry in this._entryPoints)
            {
                if (entry.EPUrl.Equals(selected))
                {
                    _currentEntryPoint = entry;
                    logins = _currentEntryPoint.UserLogins;
                }
            }
            InitUsernames(logins);
        }

        private void InitUsernames(List<UserLogin> logins)
        {
            // Clearing the items resets the selection; setting index 0 afterwards fires
            // cboUsername_SelectedIndexChanged, which fills the password box.
            this.cboUsername.Items.Clear();
            foreach (UserLogin login in logins)
            {
                this.cboUsername.Items.Add(login.Username);
            }
            if(this.cboUsername.Items.Count > 0)
            {
                this.cboUsername.SelectedIndex = 0;
            }
        }

       private void cboUsername_SelectedIndexChanged(object sender, EventArgs e)
       {
            var selected = ((ComboBox)sender).SelectedItem.ToString();
            var pwd = string.Empty;
            // The last login with the selected name supplies the password; with no match the box
            // is emptied.
            foreach (UserLogin login in _currentEntryPoint.UserLogins)
            {
                if (login.Username.Equals(selected))
                {
                    pwd = login.Password;
                }
            }
            txtPassword.Text = pwd;
        }
        private void BRISANEXLogin_ADXCloseButtonClick(object sender, ADXOlForm.ADXCloseButtonClickEventArgs e)
        {
            // Logout removing user session key from memory cache
            MemoryCache cache = MemoryCache.Default;
            string memCacheKey = "API_USER_SESSION_KEY";
            try { cache.Remove(memCacheKey, null); } catch (Exception ex) { Log.write("BRISANEXLogin", "BRISANEXLogin_ADXCloseButtonClick", string.Format("Exception removing session key from memory cache: {0}", ex.Message)); }

            CurrentInstance.SelectRootFolder();
        }

        private void pnlBanner_Paint(object sender, PaintEventArgs e)
        {

        }

        private void BRISANEXLogin_Load(object sender, EventArgs e)
        {
            // Shows the client revision and its date in "dd MMM yyyy" format, the same text used
            // in the incompatible-server message.
            this.lblSVNRev.Text = string.Format("rev. {0} ( {1} )", SVNData.rev, SVNData.date.ToString("dd MMM yyyy"));
        }
        #endregion
    }
}
