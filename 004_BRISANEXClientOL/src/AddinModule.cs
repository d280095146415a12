/*
 * Outlook add-in on Add-in Express that keeps an application folder under the default store's root
 * and shows a login or search form in that folder's view. InitializeComponent builds the command
 * bar, menu and ribbon controls and registers both forms with one forms manager;
 * AddinModule_AddinInitialize sets captions and the folder name from the ApplicationName setting.
 * At startup InitForms finds or creates the folder and binds the forms to its path. Search buttons
 * and folder switches lead to InitANDShowBRISANEXForms, which picks the form from the stored login
 * state; the save buttons move the open mail to a folder the user picks.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using AddinExpress.OL;
using AddinExpress.Extensions;
using Microsoft.Office;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace BRISANEX.Client.OL
{
  /// <summary>
  ///   Add-in Express Outlook Add-in Module
  /// </summary>
  [System.Runtime.InteropServices.GuidAttribute("B38550F3-98AD-400D-86B2-C7B6CB7746A2")]
  [System.Runtime.InteropServices.ProgId("BRISANEX.Client.OL.AddinModule")]
  public class AddinModule : ADXAddinModule
  {
    /// <summary>
    /// Login state last passed to InitANDShowBRISANEXForms; both folder-switch handlers pass it
    /// back in, so returning to the folder shows the form for that state. It starts false, so the
    /// login form comes first.
    /// </summary>
    bool _isUserLoggedIn;

    ADXOlExplorerCommandBar BRISANEXCommandBarOL;
    ADXCommandBarButton ASXCBBSearch;
    ADXOlExplorerMainMenu BRISANEXOlExplorerMainMenu;
    ADXCommandBarPopup adxCommandBarPopup1;
    ADXOlFormsManager BRISANEXOlFormsManager;
    ADXOlFormsCollectionItem BRISANEXLoginForm;
    ADXOlFormsCollectionItem BRISANEXSearchForm;
    ADXCommandBarButton BRISANEXMainMenuSearchButton;
    ADXOutlookAppEvents adxOutlookEvents;
    ADXOlInspectorCommandBar BRISANEXOlInspSaveMessage2003;
    ADXCommandBarButton BRISANEXSaveMessageButton;
    ADXRibbonTab BRISANEXRibbonTabSaveMessage;
    ADXRibbonGroup BRISANEXRibbonGroup;
    ADXRibbonButton BRISANEXSaveMessageRButton;
    ImageList imageList;
    private IContainer components;
    /// <summary>
    /// Name of the application folder, compared with folder names on folder switch and inspector
    /// activation. Built from the BRISANEX_Search format and GetAppAcronym; when ApplicationName is
    /// absent the acronym is null, which string.Format inserts as empty text.
    /// </summary>
    string defAppFolderName = string.Format(Properties.Resources.BRISANEX_Search, GetAppAcronym());

    public AddinModule()
    {
      // Called before InitializeComponent creates the ImageList and other Windows Forms objects,
      // so controls created afterwards draw with visual styles.
      System.Windows.Forms.Application.EnableVisualStyles();
      InitializeComponent();
    }

    /// <summary>
    /// This class assigns only AppAcronym, in AddinModule_AddinInitialize; it does not read or
    /// assign the other properties below.
    /// </summary>
    public string AppAcronym { get; set; }
    public string User { get; set; }

    public string Password { get; set; }

    public int UserNumMessagesPerPage { get; set; }
   public bool UserCanSearch { get; set; }

    public string APIUrl { get; set; }

    public string PublicKey { get; set; }

    public int ServerVersion { get; set; }

    public int SearchId { get; set; }
    /// <summary>
    /// Builds the controls and forms and wires their events. Neither form item gets a FolderName
    /// here; InitForms binds them to the folder path at startup. Both forms are cached as one
    /// instance for all folders and shown in the folder's web view pane, which lets
    /// InitANDShowBRISANEXForms reuse FormInstances(0).
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
      this.BRISANEXCommandBarOL = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
      this.ASXCBBSearch = new AddinExpress.MSO.ADXCommandBarButton(this.components);
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.BRISANEXOlExplorerMainMenu = new AddinExpress.MSO.ADXOlExplorerMainMenu(this.components);
      this.adxCommandBarPopup1 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
      this.BRISANEXMainMenuSearchButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
      this.BRISANEXOlFormsManager = new AddinExpress.OL.ADXOlFormsManager(this.components);
      this.BRISANEXLoginForm = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
      this.BRISANEXSearchForm = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
      this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
      this.BRISANEXOlInspSaveMessage2003 = new AddinExpress.MSO.ADXOlInspectorCommandBar(this.components);
      this.BRISANEXSaveMessageButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
      this.BRISANEXRibbonTabSaveMessage = new AddinExpress.MSO.ADXRibbonTab(this.components);
      this.BRISANEXRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
      this.BRISANEXSaveMessageRButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
      // 
      // BRISANEXCommandBarOL
      // 
      this.BRISANEXCommandBarOL.CommandBarTag = "a865723f-18ac-482b-a0e3-fe19af558946";
      this.BRISANEXCommandBarOL.Controls.Add(this.ASXCBBSearch);
      this.BRISANEXCommandBarOL.ItemTypes = AddinExpress.MSO.ADXOlExplorerItemTypes.olMailItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olAppointmentItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olContactItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olTaskItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olJournalItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olNoteItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olPostItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olDistributionListItem;
      this.BRISANEXCommandBarOL.Temporary = true;
      this.BRISANEXCommandBarOL.UpdateCounter = 28;
      // 
      // ASXCBBSearch
      // 
      this.ASXCBBSearch.ControlTag = "1e88490a-3c3a-4573-843b-b6703896648a";
      this.ASXCBBSearch.Image = 0;
      this.ASXCBBSearch.ImageList = this.imageList;
      this.ASXCBBSearch.ImageTransparentColor = System.Drawing.Color.White;
      this.ASXCBBSearch.OlExplorerItemTypes = AddinExpress.MSO.ADXOlExplorerItemTypes.olMailItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olAppointmentItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olContactItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olTaskItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olJournalItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olNoteItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olPostItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olDistributionListItem;
      this.ASXCBBSearch.OlInspectorItemTypes = 0;
      this.ASXCBBSearch.OlItemTypeAction = AddinExpress.MSO.ADXOLItemTypeAction.Hide;
      this.ASXCBBSearch.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
      this.ASXCBBSearch.Temporary = true;
      this.ASXCBBSearch.UpdateCounter = 55;
      this.ASXCBBSearch.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.ASXCBBSearch_Click);
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "folder-find-icon (2).png");
      // 
      // BRISANEXOlExplorerMainMenu
      // 
      resources.ApplyResources(this.BRISANEXOlExplorerMainMenu, "BRISANEXOlExplorerMainMenu");
      this.BRISANEXOlExplorerMainMenu.CommandBarTag = "c44e6e71-3138-4b53-bc9a-db02ce78dd83";
      this.BRISANEXOlExplorerMainMenu.Controls.Add(this.adxCommandBarPopup1);
      this.BRISANEXOlExplorerMainMenu.Temporary = true;
      this.BRISANEXOlExplorerMainMenu.UpdateCounter = 11;
      this.BRISANEXOlExplorerMainMenu.UseForRibbon = true;
      // 
      // adxCommandBarPopup1
      // 
      this.adxCommandBarPopup1.Controls.Add(this.BRISANEXMainMenuSearchButton);
      this.adxCommandBarPopup1.ControlTag = "188d7a3d-84eb-4776-9907-3f4ec5a68d63";
      this.adxCommandBarPopup1.Id = 30007;
      this.adxCommandBarPopup1.Temporary = true;
      this.adxCommandBarPopup1.UpdateCounter = 5;
      // 
      // BRISANEXMainMenuSearchButton
      // 
      this.BRISANEXMainMenuSearchButton.BeforeID = 30169;
      this.BRISANEXMainMenuSearchButton.ControlTag = "7e40d1bf-81ab-42e2-86f6-8b9cf6b5a66e";
      this.BRISANEXMainMenuSearchButton.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.BRISANEXMainMenuSearchButton.Temporary = true;
      this.BRISANEXMainMenuSearchButton.UpdateCounter = 5;
      this.BRISANEXMainMenuSearchButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.BRISANEXMainMenuSearchButton_Click);
      // 
      // BRISANEXOlFormsManager
      // 
      this.BRISANEXOlFormsManager.Items.Add(this.BRISANEXLoginForm);
      this.BRISANEXOlFormsManager.Items.Add(this.BRISANEXSearchForm);
      this.BRISANEXOlFormsManager.ADXFolderSwitch += new AddinExpress.OL.ADXOlFormsManager.FolderSwitch_EventHandler(this.BRISANEXOlFormsManager_ADXFolderSwitch);
      this.BRISANEXOlFormsManager.SetOwner(this);
      // 
      // BRISANEXLoginForm
      // 
      this.BRISANEXLoginForm.AlwaysShowHeader = true;
      this.BRISANEXLoginForm.Cached = AddinExpress.OL.ADXOlCachingStrategy.OneInstanceForAllFolders;
      this.BRISANEXLoginForm.CloseButton = true;
      this.BRISANEXLoginForm.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.WebViewPane;
      this.BRISANEXLoginForm.FormClassName = "BRISANEX.Client.OL.BRISANEXLogin";
      this.BRISANEXLoginForm.IsHiddenStateAllowed = false;
      this.BRISANEXLoginForm.IsMinimizedStateAllowed = false;
      // 
      // BRISANEXSearchForm
      // 
      this.BRISANEXSearchForm.AlwaysShowHeader = true;
      this.BRISANEXSearchForm.Cached = AddinExpress.OL.ADXOlCachingStrategy.OneInstanceForAllFolders;
      this.BRISANEXSearchForm.CloseButton = true;
      this.BRISANEXSearchForm.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.WebViewPane;
      this.BRISANEXSearchForm.FormClassName = "BRISANEX.Client.OL.BRISANEXSearch";
      this.BRISANEXSearchForm.IsHiddenStateAllowed = false;
      this.BRISANEXSearchForm.IsMinimizedStateAllowed = false;
      // 
      // adxOutlookEvents
      // 
      this.adxOutlookEvents.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorActivate);
      this.adxOutlookEvents.ExplorerFolderSwitch += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerFolderSwitch);
      // 
      // BRISANEXOlInspSaveMessage2003
      // 
      this.BRISANEXOlInspSaveMessage2003.CommandBarTag = "1f37a134-41d4-45f8-bab3-7bd781d2a652";
      this.BRISANEXOlInspSaveMessage2003.Controls.Add(this.BRISANEXSaveMessageButton);
      this.BRISANEXOlInspSaveMessage2003.UpdateCounter = 29;
      // 
      // BRISANEXSaveMessageButton
      // 
      this.BRISANEXSaveMessageButton.ControlTag = "9026ed76-0655-4201-aebd-58f991e0a011";
      this.BRISANEXSaveMessageButton.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.BRISANEXSaveMessageButton.OlItemTypeAction = AddinExpress.MSO.ADXOLItemTypeAction.Hide;
      this.BRISANEXSaveMessageButton.UpdateCounter = 8;
      this.BRISANEXSaveMessageButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.BRISANEXSaveMessageButton_Click);
      // 
      // BRISANEXRibbonTabSaveMessage
      // 
      this.BRISANEXRibbonTabSaveMessage.Controls.Add(this.BRISANEXRibbonGroup);
      this.BRISANEXRibbonTabSaveMessage.Id = "adxRibbonTab_70b3f7a40e9e4acfbcbcfd507ef7ed9d";
      this.BRISANEXRibbonTabSaveMessage.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      // 
      // BRISANEXRibbonGroup
      // 
      this.BRISANEXRibbonGroup.Controls.Add(this.BRISANEXSaveMessageRButton);
      this.BRISANEXRibbonGroup.Id = "adxRibbonGroup_4dc23621bdc64383b6388c973d3d0f6b";
      this.BRISANEXRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.BRISANEXRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      // 
      // BRISANEXSaveMessageRButton
      // 
      this.BRISANEXSaveMessageRButton.Id = "adxRibbonButton_0efae8839d5d4712bebb73b7fbe9a19c";
      this.BRISANEXSaveMessageRButton.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.BRISANEXSaveMessageRButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      this.BRISANEXSaveMessageRButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.BRISANEXSaveMessageRButton_OnClick);
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
      this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
      this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);

    }

    /// <summary>
    /// Creates the container on the first call if none exists yet, then returns that same object on
    /// every later call.
    /// </summary>
    public override IContainer GetContainer()
    {
      if (components == null)
      {
        components = new Container();
      }
      return components;
    }

    /// <summary>
    /// Called during COM registration with this type and hands it to Add-in Express to register the
    /// add-in; AddinUnregister is the counterpart on unregistration.
    /// </summary>
    [System.Runtime.InteropServices.ComRegisterFunction()]
    public static void AddinRegister(Type t)
    {
      ADXAddinModule.ADXRegister(t);
    }

    [System.Runtime.InteropServices.ComUnregisterFunction()]
    public static void AddinUnregister(Type t)
    {
      ADXAddinModule.ADXUnregister(t);
    }

    public override void UninstallControls()
    {
      base.UninstallControls();
    }

    /// <summary>
    /// Null when the running Add-in Express module is not an AddinModule, because of the as cast.
    /// </summary>
    public static AddinModule CurrentInstance
    {
      get
      {
        return ADXAddinModule.CurrentInstance as AddinModule;
      }
    }

    /// <summary>
    /// This property and _OutlookApp cast the same HostApplication and give null when the host is
    /// not Outlook.
    /// </summary>
    public Outlook._Application OutlookApp
    {
      get
      {
        return this.HostApplication as Outlook._Application;
      }
    }

    public Microsoft.Office.Interop.Outlook._Application _OutlookApp
    {
      get
      {
        return this.HostApplication as Microsoft.Office.Interop.Outlook._Application;
      }
    }

    /// <summary>
    /// Static because the defAppFolderName initializer calls it before the constructor body runs.
    /// Returns null when the ApplicationName key is missing, since the AppSettings indexer gives
    /// null there, and empty text only when reading the configuration throws.
    /// </summary>
    private static string GetAppAcronym()
    {
      string retVal = string.Empty;
      try
      {
        retVal = ConfigurationManager.AppSettings["ApplicationName"];
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "GetAppAcronym", $"Exception getting application acronym: {ex.Message}");
      }

      return retVal;
    }

    /// <summary>
    /// Binds every form item to the application folder so the forms appear when that folder is
    /// open. The path is built as \\root\folder, the shape of MAPIFolder.FullFolderPath that
    /// ShowForm compares against; a root named Root with a folder named App Search gives \\Root\App
    /// Search. If the folder cannot be found or made, FolderName stays unset.
    /// </summary>
    private void InitForms()
    {
      var rootFolder = GetRootFolder();
      Outlook.MAPIFolder brisanexFolder = null;
      try
      {
        brisanexFolder = CheckAndSetUpFolder(rootFolder, defAppFolderName);

        if (brisanexFolder != null)
        {
          var folderName = $@"\\{rootFolder.Name}\{brisanexFolder.Name}";
          for (int i = 0; i < BRISANEXOlFormsManager.Items.Count; i++)
          {
            BRISANEXOlFormsManager.Items[i].FolderName = folderName;
          }
        }
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "InitForms", $"Exception on init forms: {ex.Message}");
      }
      finally
      {
        if (brisanexFolder != null) Marshal.ReleaseComObject(brisanexFolder);
        if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
      }
    }

    /// <summary>
    /// Takes the store root as the Inbox's parent. The caller owns the returned folder and must
    /// release it; the namespace and Inbox are released here. On failure it shows the stack trace
    /// in a message box and returns null.
    /// </summary>
    private Outlook.MAPIFolder GetRootFolder()
    {
      Outlook.NameSpace nameSpace = null;
      Outlook.MAPIFolder inboxFolder = null;
      Outlook.MAPIFolder rootFolder = null;
      try
      {
        nameSpace = this.OutlookApp.GetNamespace("MAPI");
        inboxFolder = nameSpace.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        rootFolder = inboxFolder.Parent as Outlook.MAPIFolder;
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.StackTrace, Properties.Resources.An_exception_was_thrown);
        Log.write("AddinModule", "GetRootFolder", $"Exception getting root folder: {ex.Message}");
      }
      finally
      {
        if (inboxFolder != null) Marshal.ReleaseComObject(inboxFolder);
        if (nameSpace != null) Marshal.ReleaseComObject(nameSpace);
      }

      return rootFolder;
    }

    /// <summary>
    /// Returns the root's subfolder whose name matches folderName ignoring case, creating it when
    /// absent; the caller owns the result. A found folder is also added to favorites, and a failure
    /// there is only logged. Returns null when creation fails or rootFold is null, the latter
    /// throwing inside the outer try, which shows a message box.
    /// </summary>
    private Outlook.MAPIFolder CheckAndSetUpFolder(Outlook.MAPIFolder rootFold, string folderName)
    {
      Log.write("AddinModule", "CheckAndSetUpFolder", $"Parameters:rootFold={rootFold}; folderName={folderName}");

      // First check if 'Brisanex-Search' folder exists:
      Log.write("AddinModule", "CheckAndSetUpFolder", $"Check if '{folderName}' folder exists");
      Outlook.Folders rootFolders = null;
      Outlook.MAPIFolder brisanexFold = null;
      try
      {
        rootFolders = rootFold.Folders;
        Log.write("AddinModule", "CheckAndSetUpFolder", $"loop on {rootFolders.Count} folders");
        // Outlook collections are 1-based, so the loop runs from 1 to Count inclusive.
        for (int i = 1; i <= rootFolders.Count; i++)
        {
          brisanexFold = rootFolders.Item(i);
          Log.write("AddinModule", "CheckAndSetUpFolder", $"-> rootFolders.Item({i}).Name = '{brisanexFold.Name}'");
          if (string.Equals(brisanexFold.Name, folderName, StringComparison.InvariantCultureIgnoreCase))
          {
            Log.write("AddinModule", "CheckAndSetUpFolder", $"'{folderName}' folder exists; try to add it to favourites folders...");
            try
            {
              brisanexFold.AddToPFFavorites();
              Log.write("AddinModule", "CheckAndSetUpFolder", "-> added");
            }
            catch (Exception brisanexAddEx)
            {
              Log.write("AddinModule", "CheckAndSetUpFolder", $"Exception adding '{folderName}' to favourites folders: {brisanexAddEx.Message}");
            }

            // Leaves the loop with the match still referenced, so it is returned rather than
            // released.
            break;
          }

          // If Brisanex-Search folder doesn't exist set brisanexFold to null:
          Marshal.ReleaseComObject(brisanexFold);
          // Clearing the variable after releasing a non-match lets the test below detect that
          // nothing matched and keeps a released object from being returned.
          brisanexFold = null;
        }

        // If 'Brisanex-Search' folder doesn't exist add it to Outlook root folders:
        if (brisanexFold == null)
        {
          Log.write("AddinModule", "CheckAndSetUpFolder", $"Folder '{folderName}' doesn't exist");
          Log.write("AddinModule", "CheckAndSetUpFolder", $"Try to add '{folderName}' folder to root folders...");
          try
          {
            // Type.Missing leaves the optional folder type argument out, so Outlook chooses the
            // new folder's type.
            brisanexFold = rootFolders.Add(folderName, Type.Missing);
            Log.write("AddinModule", "CheckAndSetUpFolder", "-> added");
          }
          catch (Exception ex)
          {
            Log.write("AddinModule", "CheckAndSetUpFolder", $"Exception adding '{folderName}' to root folders: {ex.Message}");
            // Logs each inner exception's message down the chain, then the stack trace of the
            // innermost one.
            while (ex.InnerException != null)
            {
              ex = ex.InnerException;
              Log.write("AddinModule", "CheckAndSetUpFolder", $"Inner Exception: {ex.Message}");
            }

            Log.write("AddinModule", "CheckAndSetUpFolder", $"Stack Trace: '{ex.StackTrace}'");
          }
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.StackTrace, Properties.Resources.An_exception_was_thrown);
        Log.write("AddinModule", "CheckAndSetUpFolder", $"Exception: {ex.StackTrace} - {ex.Message}");
      }
      finally
      {
        if (rootFolders != null) Marshal.ReleaseComObject(rootFolders);
      }

      return brisanexFold;
    }

    private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
    {
      Log.write("AddinModule", "AddinModule_AddinStartupComplete", "Addin startup complete");
      // AddinModule_AddinInitialize has already run by this point, so defAppFolderName holds the
      // configured name when the folder is looked up.
      InitForms();
    }

    /// <summary>
    /// Makes sure the folder exists and makes it the active explorer's current folder; that switch
    /// reaches the folder-switch handlers, which show the login or search form.
    /// </summary>
    private void SelectBRISANEXFolder()
    {
      Log.write("AddinModule", "SelectBRISANEXFolder", "check if Brisanex Search exists; if it doesn't exist, create it!");
      var rootFolder = GetRootFolder();
      Outlook.MAPIFolder brisanexFolder = null;
      Outlook.Explorer activeExplorer = this.OutlookApp.ActiveExplorer();
      try
      {
        brisanexFolder = CheckAndSetUpFolder(rootFolder, defAppFolderName);
        if (brisanexFolder != null) activeExplorer.CurrentFolder = brisanexFolder;
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "SelectBRISANEXFolder", $"Exception selecting application folder: {ex.Message}");
      }
      finally
      {
        if (brisanexFolder != null) Marshal.ReleaseComObject(brisanexFolder);
        if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
        if (activeExplorer != null) Marshal.ReleaseComObject(activeExplorer);
      }
    }

    /// <summary>
    /// Moves the active explorer to the store root, releasing both objects whether or not the
    /// switch succeeds.
    /// </summary>
    public void SelectRootFolder()
    {
      var rootFolder = GetRootFolder();
      Outlook.Explorer activeExplorer = this.OutlookApp.ActiveExplorer();
      try
      {
        activeExplorer.CurrentFolder = rootFolder;
        Log.write("AddinModule", "SelectRootFolder", $"SelectRootFolder = {rootFolder}");
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "SelectRootFolder", $"Exception selecting root folder: {ex.Message}");
      }
      finally
      {
        if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
        if (activeExplorer != null) Marshal.ReleaseComObject(activeExplorer);
      }
    }

    // Summary:
    //   Initialise and show the appropriate form; create it if it doesn't exist:
    public void InitANDShowBRISANEXForms(bool userLoggedIn, string action = null)
    {
      var rootFolder = GetRootFolder();
      var activeExplorer = this.OutlookApp.ActiveExplorer();

      _isUserLoggedIn = userLoggedIn;

      Log.write("AddinModule", "InitANDShowBRISANEXForms", $"User is Logged In? -> {userLoggedIn}");
      // Both indices stay 0, the first item, when no item has the matching class name.
      int loginForm = 0;
      int searchForm = 0;

      // Set the correct form to be enabled, based on if the user is logged in:
      for (int i = 0; i < BRISANEXOlFormsManager.Items.Count; i++)
      {
        // Example: userLoggedIn true with action null disables the login item, enables the search
        // item and shows the search form; userLoggedIn false with any action enables the login
        // item, leaves the search item's Enabled as it was, and shows the login form.
        var formItem = BRISANEXOlFormsManager.Items[i];
        if (formItem.FormClassName == "BRISANEX.Client.OL.BRISANEXLogin")
        {
          formItem.Enabled = !_isUserLoggedIn;
          loginForm = i;
        }
        else if (formItem.FormClassName == "BRISANEX.Client.OL.BRISANEXSearch")
        {
          // only touch .Enabled if there is no negative action
          if (action == null)
            formItem.Enabled = _isUserLoggedIn;
          searchForm = i;
        }
      }

      if (_isUserLoggedIn)
      {
        // I want to cache the form, so subsequent Logins from the same user will show the already loaded form.
        // Normally without caching a new window should appear each time that the user logs in from the same user account:
        // http://www.add-in-express.com/forum/read.php?FID=13&TID=10235
        // Check if the form is already loaded:
        if (BRISANEXSearchForm.FormInstanceCount > 0)
        {
          Log.write("AddinModule", "InitANDShowBRISANEXForms", "Search form already loaded; show it -> OK");
          this.BRISANEXSearchForm.FormInstances(0).Show();
          this.BRISANEXSearchForm.FormInstances(0).Activate();
        }
        else
        {
          ShowForm(searchForm);
        }
      }
      else
      {
        // I want to cache the form, so subsequent Logins from the same user will show the already loaded form.
        // Normally without caching a new window should appear each time that the user logs in from the same user account:
        // http://www.add-in-express.com/forum/read.php?FID=13&TID=10235
        // Check if the form is already loaded:
        if (BRISANEXLoginForm.FormInstanceCount > 0)
        {
          Log.write("AddinModule", "InitANDShowBRISANEXForms", "Login form already loaded; show it -> OK");
          this.BRISANEXLoginForm.FormInstances(0).Show();
          this.BRISANEXLoginForm.FormInstances(0).Activate();
        }
        else
        {
          ShowForm(loginForm);
        }
      }

      if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
      if (activeExplorer != null) Marshal.ReleaseComObject(activeExplorer);
    }

    /// <summary>
    /// Applies the form only when the active explorer already shows the folder the item is bound
    /// to. The check against the FolderName set in InitForms is an exact, case-sensitive string
    /// match, so nothing is shown when FolderName was never set. Errors are logged and dropped.
    /// </summary>
    private void ShowForm(int formIndex)
    {
      try
      {
        Microsoft.Office.Interop.Outlook.Explorer explorer = _OutlookApp.ActiveExplorer();
        if (explorer != null)
        {
          Microsoft.Office.Interop.Outlook.MAPIFolder selectedFolder = explorer.CurrentFolder;
          if (selectedFolder != null)
          {
            if (selectedFolder.FullFolderPath == BRISANEXOlFormsManager.Items[formIndex].FolderName)
            {
              BRISANEXOlFormsManager.Items[formIndex].ApplyTo(explorer);
              explorer.ShowPane(Microsoft.Office.Interop.Outlook.OlPane.olPreview, true);
              ADXForm form = (ADXForm)BRISANEXOlFormsManager.Items[formIndex].GetForm(explorer);
              if (form != null) form.Activate();
            }
            Marshal.ReleaseComObject(selectedFolder);
          }
          Marshal.ReleaseComObject(explorer);
        }
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "ShowForm", $"Exception showing selected form: {ex.Message}");
      }
    }

    private void ASXCBBSearch_Click(object sender)
    {
      this.SelectBRISANEXFolder();
    }

    private void BRISANEXMainMenuSearchButton_Click(object sender)
    {
      this.SelectBRISANEXFolder();
    }

    /// <summary>
    /// Shows the forms when the forms manager reports a switch into a folder named
    /// defAppFolderName, ignoring case; adxOutlookEvents_ExplorerFolderSwitch makes the same check
    /// on the explorer's current folder.
    /// </summary>
    private void BRISANEXOlFormsManager_ADXFolderSwitch(object sender, FolderSwitchEventArgs args)
    {
      var selectedFolder = args.DstFolder as Outlook.MAPIFolder;
      if (selectedFolder != null)
      {
        if (string.Equals(selectedFolder.Name, defAppFolderName, StringComparison.InvariantCultureIgnoreCase))
        {
          InitANDShowBRISANEXForms(_isUserLoggedIn);
        }
        Marshal.ReleaseComObject(selectedFolder);
      }
    }

    private void BRISANEXSaveMessageButton_Click(object sender)
    {
      SaveMessage();
    }

    /// <summary>
    /// Opens Outlook's folder picker and gives null when the user cancels or any call throws; the
    /// caller owns the returned folder.
    /// </summary>
    private Outlook.MAPIFolder SelectOutlookFolder()
    {
      Outlook._NameSpace outlookNameSpace = null;

      try
      {
        Log.write("AddinModule", "SelectOutlookFolder", "Select Mapi folder.");
        outlookNameSpace = OutlookApp.GetNamespace("MAPI");
        return outlookNameSpace.PickFolder();
      }
      catch
      {
        Log.write("AddinModule", "SelectOutlookFolder", "Mapi folder is null.");
        return null;
      }
      finally
      {
        if (outlookNameSpace != null) Marshal.ReleaseComObject(outlookNameSpace);
      }
    }

    /// <summary>
    /// Moves the mail open in the active inspector to a folder the user picks, unless
    /// MailAlreadyMoved finds a matching copy there. CheckAndSetUpFolder runs first, so the
    /// application folder is created if it is missing.
    /// </summary>
    private void SaveMessage()
    {
      Outlook.Inspector outlookInspector = this.OutlookApp.ActiveInspector();
      Outlook.MailItem selectedMail = null;
      // Null for items that are not mail items, because of the as cast.
      selectedMail = outlookInspector.CurrentItem as Outlook.MailItem;
      var rootFolder = GetRootFolder();
      Outlook.MAPIFolder targetFolder = null;
      var brisanexSearchFolder = CheckAndSetUpFolder(rootFolder, defAppFolderName);
      Outlook.MailItem mailMoved = null;

      targetFolder = SelectOutlookFolder();
      try
      {
        // Returning inside the try still runs finally, so a cancelled pick also releases the
        // inspector, the mail and the folders.
        if (targetFolder == null) return;
        if (!MailAlreadyMoved(selectedMail, targetFolder))
        {
          Log.write("AddinModule", "SaveMessage", $"Move mail to '{targetFolder.Name}'");
          mailMoved = selectedMail.Move(targetFolder) as Outlook.MailItem;
        }
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "SaveMessage", $"Message moved to '{targetFolder.Name}' warning: {ex.Message}");
      }
      finally
      {
        if (mailMoved != null) Marshal.ReleaseComObject(mailMoved);
        if (targetFolder != null) Marshal.ReleaseComObject(targetFolder);
        if (brisanexSearchFolder != null) Marshal.ReleaseComObject(brisanexSearchFolder);
        if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
        if (selectedMail != null) Marshal.ReleaseComObject(selectedMail);
        if (outlookInspector != null) Marshal.ReleaseComObject(outlookInspector);
      }
    }

    /// <summary>
    /// Scans every item by 1-based index, skipping non-mail items, and treats a mail as a copy when
    /// To, HTMLBody, ReceivedTime and SenderName all equal those of mail. The scan does not stop at
    /// a match: in a folder of 3 items where item 2 matches, res becomes true there and stays true
    /// through item 3. If reading an item throws, the result found so far is returned.
    /// </summary>
    private bool MailAlreadyMoved(Outlook.MailItem mail, Outlook.MAPIFolder mailsFolder)
    {
      Outlook.Items mailsItems = null;
      Outlook.MailItem mailMoved = null;
      bool res = false;
      try
      {
        mailsItems = mailsFolder.Items;
        for (int i = 1; i <= mailsItems.Count; i++)
        {
          mailMoved = mailsItems.Item(i) as Outlook.MailItem;
          if (mailMoved != null && mailMoved.To == mail.To && //"To" is the name of the email recipient.
              mailMoved.HTMLBody == mail.HTMLBody && //"HTMLBody" is the Body of the email in the InHTML      format.
              mailMoved.ReceivedTime == mail.ReceivedTime && //"ReceivedTime" is the Time the email was received.
              mailMoved.SenderName == mail.SenderName) //"SenderName" is the name of the email sender.
          {
            res = true;
          }
          // Each item is released before the next is fetched, so scanning a large folder does not
          // pile up COM references.
          if (mailMoved != null) Marshal.ReleaseComObject(mailMoved);
          mailMoved = null;
        }
      }
      catch (Exception ex)
      {
        Log.write("AddinModule", "MailAlreadyMoved", $"Exception checking if mail was aready moved: {ex.Message}");
      }
      finally
      {
        if (mailMoved != null) Marshal.ReleaseComObject(mailMoved);
        if (mailsItems != null) Marshal.ReleaseComObject(mailsItems);
      }
      Log.write("AddinModule", "MailAlreadyMoved", $"Selected mail was aready moved? -> {res}");
      return res;
    }

    // Show the save-message controls only for items in the BRISANEX Search folder:
    private void adxOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
    {
      // A null or empty folder name hides both controls. Otherwise the test is a case-sensitive
      // substring match, so a folder name that contains defAppFolderName with extra text around it
      // also shows them.
      if (string.IsNullOrEmpty(folderName))
      {
        this.BRISANEXOlInspSaveMessage2003.Visible = false;
        BRISANEXRibbonTabSaveMessage.Visible = false;
      }
      else
      {
        this.BRISANEXOlInspSaveMessage2003.Visible = folderName.Contains(defAppFolderName);
        BRISANEXRibbonTabSaveMessage.Visible = folderName.Contains(defAppFolderName);
      }
    }

    private void BRISANEXSaveMessageRButton_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
    {
      SaveMessage();
    }

    private void AddinModule_AddinInitialize(object sender, EventArgs e)
    {
      // Replaces the defAppFolderName from the field initializer with one built from the same
      // format, then sets the captions; the ribbon tab's caption is the bare acronym.
      var appAcronym = GetAppAcronym();
      AppAcronym = appAcronym;
      defAppFolderName = string.Format(Properties.Resources.BRISANEX_Search, appAcronym);
      this.BRISANEXCommandBarOL.CommandBarName = string.Format(Properties.Resources.Search_on, appAcronym);
      this.ASXCBBSearch.Caption = string.Format(Properties.Resources.BRISANEX_Search, appAcronym);
      this.BRISANEXMainMenuSearchButton.Caption = string.Format(Properties.Resources.BRISANEX_Search, GetAppAcronym());
      this.BRISANEXOlInspSaveMessage2003.CommandBarName = string.Format(Properties.Resources.Save_found_mail, appAcronym);
      this.BRISANEXSaveMessageButton.Caption = Properties.Resources.Save_mail;
      this.BRISANEXSaveMessageRButton.Caption = Properties.Resources.Save_mail;
      this.BRISANEXRibbonTabSaveMessage.Caption = appAcronym;
    }

    private void BRISANEXOlFormsManager_OnInitialize()
    {

    }

    /// <summary>
    /// Reads the folder from the active explorer rather than from the explorer argument, releasing
    /// the explorer at once and the folder after the name test.
    /// </summary>
    private void adxOutlookEvents_ExplorerFolderSwitch(object sender, object explorer)
    {
      var activeExplorer = this.OutlookApp.ActiveExplorer();
      var selectedFolder = activeExplorer.CurrentFolder;
      Marshal.ReleaseComObject(activeExplorer);
      if (selectedFolder != null)
      {
        if (string.Equals(selectedFolder.Name, defAppFolderName, StringComparison.InvariantCultureIgnoreCase))
        {
          InitANDShowBRISANEXForms(_isUserLoggedIn);
        }
        Marshal.ReleaseComObject(selectedFolder);
      }
    }

    private void adxOutlookEvents_ExplorerBeforeFolderSwitch(object sender, AddinExpress.MSO.ADXOlExplorerBeforeFolderSwitchEventArgs e)
    {
      InitANDShowBRISANEXForms(_isUserLoggedIn);
    }
  }
}
