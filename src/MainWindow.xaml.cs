using System;
using System.ComponentModel;
using System.Security;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.IO;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Resources;

using Microsoft.Win32;
using ADODB;
using MSDASC;
using MahApps.Metro.Controls;

using BelveNex.BPAServer.ConfigEditor.Controls;
using BelveNex.BPAServer.Migration.v11;
using BelveNex.Constructs.v11;
using BelveNex.Utilities.v11;
using AR = BelveNex.Resources.Apps.ConfigEditor.R;
using PasswordBox = BelveNex.BPAServer.ConfigEditor.Controls.PasswordBox;

namespace BelveNex.BPAServer.ConfigEditor
{
    /// <summary>
    /// Main user interface
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Null when the matching config file was missing at startup.
        /// </summary>
        ServerProperties eServerProperties;
        ServerProperties mServerProperties;
        private bool IsManagementAvailable = true;
        private bool IsExecutionAvailable = true;
        /// <summary>
        /// This is the open height of both connection panels. Content taller than this is cut off,
        /// since the panels set ClipToBounds.
        /// </summary>
        const int MAX_CONFIG_HEIGHT = 300;
        /// <summary>
        /// Set by OK while the services restart, so that the window closes when they are done.
        /// </summary>
        private bool closeAfterRestart = false;

        /// <summary>
        /// Initializes the member of the user interface
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            string productVersion = "22.1.0.64";
            this.Title = string.Format(AR.MainWindowTitleFormatString, productVersion.Substring(0, productVersion.IndexOf('.')));

            // Availability is fixed here from which config files exist. It decides which sections
            // show, which files are loaded and saved, and which services restart.
            if (!File.Exists(InfoManager.ServerDatabaseFolder + "\\ManagementServer.config.xml"))
            {
                IsManagementAvailable = false;
            }
            if (!File.Exists(InfoManager.ServerDatabaseFolder + "\\ExecutionServer.config.xml"))
            {
                IsExecutionAvailable = false;
            }
            
            if (IsManagementAvailable == false && IsExecutionAvailable == false)
            {
                MessageBox.Show(AR.ErrorMessageConfigurationFileMissing, AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                // With neither file present there is nothing to edit, so nothing is loaded.
                Close();
            }
            else
            {
                LoadFiles();

                if (IsExecutionAvailable)
                {
                    // The execution section opens first when it exists.
                    this.ExecExpander.IsExpanded = true;
                }
                else
                {
                    this.MgtExpander.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Loads the settings from the configuration files
        /// </summary>
        private void LoadFiles()
        {
            ManagementServerPropertiesConstruct mServerConfig = new ManagementServerPropertiesConstruct();
            ExecutionServerPropertiesConstruct eServerConfig = new ExecutionServerPropertiesConstruct();

            //Load the server settings from the configuration files
            try
            {
                // Both loads share one try, so a failure reading the management file also skips
                // the execution file. The error is only reported; the panels below are still bound
                // to whatever the constructs hold.
                if (IsManagementAvailable)
                {
                    mServerConfig.LoadFromXml(InfoManager.ServerDatabaseFolder + "\\ManagementServer.config.xml");
                }
                if (IsExecutionAvailable)
                {
                    eServerConfig.LoadFromXml(InfoManager.ServerDatabaseFolder + "\\ExecutionServer.config.xml");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(AR.ErrorMessageLoadFileStringFormat, Environment.NewLine, ex.Message),
                                AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
            //Management server
            if (IsManagementAvailable)
            {
                // A fresh ServerProperties is built on every call. Reset also comes through here,
                // so both sections are rebuilt from disk, not only the one whose Reset was
                // clicked.
                this.mServerProperties = new ServerProperties(mServerConfig);
                this.pnlMgtContent.DataContext = this.mServerProperties;
            }
            else
            {
                MgtExpander.Visibility = Visibility.Collapsed;
            }
            
            //Execution server
            if (IsExecutionAvailable)
            {
                this.eServerProperties = new ServerProperties(eServerConfig);
                this.pnlExecContent.DataContext = this.eServerProperties;
            }
            else
            {
                ExecExpander.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets up the configuration panel for the execution server.
        /// </summary>
        private void SetupExecConfigPanel()
        {
            pnlExecConfiguration.DataContext = null;
            switch (cboExecDatabaseType.SelectedIndex)
            {
                case 0:
                    //SQL file, needs no panel
                    btnExecConfigure.Content = AR.Configure;

                    // The window is disabled while the modal Data Link dialog is open, so
                    // Configure cannot be clicked again meanwhile.
                    this.IsEnabled = false;
                    try
                    {
                        DataLinks dl = new DataLinksClass();
                        // An empty string, or one that still names the local database file, starts
                        // a fresh connection. Any other string is opened in the dialog for
                        // editing.
                        if (string.IsNullOrEmpty(this.eServerProperties.DataBase.NewConnectionString) || this.eServerProperties.DataBase.NewConnectionString.Contains("BPA Local Database.vdb3"))
                        {
                            //Create a new connection
                            _Connection _NewConnection = (_Connection)dl.PromptNew();
                            // PromptNew returns null when the user cancels, and the stored string
                            // is kept then.
                            if (_NewConnection != null)
                                this.eServerProperties.DataBase.NewConnectionString = _NewConnection.ConnectionString;
                        }
                        else
                        {
                            //Edit the existing connection
                            _Connection _ExistingConnection = new ADODB.ConnectionClass();
                            _ExistingConnection.ConnectionString = this.eServerProperties.DataBase.NewConnectionString;

                            // PromptEdit takes the connection by ref as object and edits that same
                            // instance, so the result is read back from _ExistingConnection. It
                            // returns false on cancel, leaving the stored string as it was.
                            object modifiableConnection = _ExistingConnection;

                            bool replaceConnection = dl.PromptEdit(ref modifiableConnection);
                            if (replaceConnection)
                                this.eServerProperties.DataBase.NewConnectionString = _ExistingConnection.ConnectionString;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The stored string is kept, and the failure is shown.
                        MessageBox.Show(ex.Message, AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    // This runs after the catch, so an exception from the dialogs does not leave
                    // the window disabled.
                    this.IsEnabled = true;
                    break;
                case 1:
                case 2:
                    //SQL Server
                    lblExecDatabase.Visibility = Visibility.Visible;
                    txtExecDatabase.Visibility = Visibility.Visible;
                    //The first time to show tooltip on top
                    StartPasswordTimer(this.txtExecPassword);
                    AnimateConfigPanel(true, pnlExecConfiguration);
                    break;
                case 3:
                    //DB2
                    lblExecDatabase.Visibility = Visibility.Collapsed;
                    txtExecDatabase.Visibility = Visibility.Collapsed;
                    //The first time to show tooltip on top
                    StartPasswordTimer(this.txtExecPassword);
                    AnimateConfigPanel(true, pnlExecConfiguration);
                    break;
                // With no selection, the panel is left as it is.
                case -1:
                    break;
            }
        }

        /// <summary>
        /// Sets up the configuration panel for the management server.
        /// </summary>
        private void SetupMgtConfigPanel()
        {
            pnlMgtConfiguration.DataContext = null;
            
            switch (cboMgtDatabaseType.SelectedIndex)
            {
                case 0:
                    //SQL file, needs no panel
                    try
                    {
                        btnMgtConfigure.Content = AR.Configure;

                        this.IsEnabled = false;
                        DataLinks dl = new DataLinksClass();
                        if (string.IsNullOrEmpty(this.mServerProperties.DataBase.NewConnectionString) || this.mServerProperties.DataBase.NewConnectionString.Contains("BPA Local Database.vdb3"))
                        {
                            //Create a new connection
                            _Connection _NewConnection = (_Connection)dl.PromptNew();
                            if (_NewConnection != null)
                                this.mServerProperties.DataBase.NewConnectionString = _NewConnection.ConnectionString;
                        }
                        else
                        {
                            //Edit the existing connection
                            _Connection _ExistingConnection = new ADODB.ConnectionClass();
                            _ExistingConnection.ConnectionString = this.mServerProperties.DataBase.NewConnectionString;

                            object modifiableConnection = _ExistingConnection;

                            bool replaceConnection = dl.PromptEdit(ref modifiableConnection);
                            if (replaceConnection)
                                this.mServerProperties.DataBase.NewConnectionString = _ExistingConnection.ConnectionString;

                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    this.IsEnabled = true;
                    break;
                case 1:
                case 2:
                    //SQL Server
                    lblMgtDatabase.Visibility = Visibility.Visible;
                    txtMgtDatabase.Visibility = Visibility.Visible;
                    //The first time to show tooltip on top
                    StartPasswordTimer(this.txtMgtPassword);
                    AnimateConfigPanel(true, pnlMgtConfiguration);
                    break;
                case 3:
                    //DB2
                    lblMgtDatabase.Visibility = Visibility.Collapsed;
                    txtMgtDatabase.Visibility = Visibility.Collapsed;
                    //The first time to show tooltip on top
                    StartPasswordTimer(this.txtMgtPassword);
                    AnimateConfigPanel(true, pnlMgtConfiguration);
                    break;
                case -1:
                    break;
            }
        }

        /// <summary>
        /// The first time to show tooltip is to temporary change the focus that the tooltip shows up on top.
        /// </summary>
        /// <param name="textBox"></param>
        private void StartPasswordTimer(PasswordBox textBox)
        {
            // This timer fires once, because the tick handler stops it. Each call pushes the
            // password binding to its source 500 ms later.
            DispatcherTimer validationTimer = new DispatcherTimer(DispatcherPriority.Normal);
            validationTimer.Tag = textBox;
            validationTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            validationTimer.Tick += new EventHandler(validationTimer_Tick);
            validationTimer.Start();
        }
        

        /// <summary>
        /// Animates showing and hiding the settings panel
        /// </summary>
        /// <param name="showPanel">Whether the Settings panel should slide down and reveal the content</param>
        /// <param name="panel">The panel to be animated</param>
        private void AnimateConfigPanel(bool showPanel, StackPanel panel)
        {
            // Closing takes time in proportion to the current height. At 150 of 300 the panel
            // closes in 0.25 s, and a panel already at 0 finishes at once. Opening always runs the
            // full 0.5 s from 0.
            double animationTime = panel.Height / MAX_CONFIG_HEIGHT * 0.5;
            Storyboard showConfigStoryboard = new Storyboard();
            DoubleAnimation heightAnimation;

            if (showPanel)//to down
                heightAnimation = new DoubleAnimation(0, MAX_CONFIG_HEIGHT, TimeSpan.FromSeconds(0.5), FillBehavior.HoldEnd);
            else//to up
                heightAnimation = new DoubleAnimation(panel.Height, 0, TimeSpan.FromSeconds(animationTime), FillBehavior.HoldEnd);

            showConfigStoryboard.Children.Add(heightAnimation);
            Storyboard.SetTarget(heightAnimation, panel);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("(StackPanel.Height)"));
            showConfigStoryboard.Begin();
            if (showPanel)
            {
                panel.BringIntoView();
            }
        }

        /// <summary>
        /// Build connection string for the execution server from the input of connection string information screen.
        /// </summary>
        /// <returns>The connection string</returns>
        private string BuildExecConnectionString()
        {
            // The result stays empty for Local Database and for no selection. That connection
            // string comes only from the Data Link dialog.
            string newConString = string.Empty;

            switch (cboExecDatabaseType.SelectedIndex)
            {
                case 1:
                    //SQL Server
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.SQLServer, txtExecServer.Text.Trim(),
                                                                 txtExecDatabase.Text.Trim(), txtExecUsername.Text.Trim(),
                                                                 txtExecPassword.Password.Trim());
                    break;
                case 2:
                    //SQL Server Express
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.SQLServerExpress, txtExecServer.Text.Trim(),
                                                                 txtExecDatabase.Text.Trim(), txtExecUsername.Text.Trim(),
                                                                 txtExecPassword.Password.Trim());
                    break;
                case 3:
                    //IBM DB2
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.IBMDB2, txtExecServer.Text.Trim(),
                                                                 txtExecDatabase.Text.Trim(), txtExecUsername.Text.Trim(),
                                                                 txtExecPassword.Password.Trim());
                    break;
            }

            return newConString;
        }

        /// <summary>
        /// Build connection string for the management server from the input of connection string information screen.
        /// </summary>
        /// <returns>The connection string</returns>
        private string BuildMgtConnectionString()
        {
            string newConString = string.Empty;

            switch (cboMgtDatabaseType.SelectedIndex)
            {
                case 1:
                    //SQL Server
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.SQLServer, txtMgtServer.Text.Trim(),
                                                                 txtMgtDatabase.Text.Trim(), txtMgtUsername.Text.Trim(),
                                                                 txtMgtPassword.Password.Trim());
                    break;
                case 2:
                    //SQL Server Express
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.SQLServerExpress, txtMgtServer.Text.Trim(),
                                                                 txtMgtDatabase.Text.Trim(), txtMgtUsername.Text.Trim(),
                                                                 txtMgtPassword.Password.Trim());
                    break;
                case 3:
                    //IBM DB2
                    newConString = StringManager.GetFormedConnectionString((int)ServerDatabaseType.IBMDB2, txtMgtServer.Text.Trim(),
                                                                 txtMgtDatabase.Text.Trim(), txtMgtUsername.Text.Trim(),
                                                                 txtMgtPassword.Password.Trim());
                    break;
            }

            return newConString;
        }

        /// <summary>
        /// Restarts a service.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="timeoutMilliseconds"></param>
        private bool RestartService(string serviceName, int timeoutMilliseconds)
        {
            ServiceController service = new ServiceController(serviceName);
            try
            {
                int startMilliseconds = Environment.TickCount;
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                // Stop is skipped when the service is already stopped or stopping, but the wait
                // below still runs, so Start is reached only once the service is fully stopped.
                if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                {
                    service.Stop();
                }
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

                // count the rest of the timeout
                int stoppedMilliseconds = Environment.TickCount;
                // Stop and start share one budget. With 30000 ms, a stop that takes 12000 ms
                // leaves the start 18000 ms. Subtracting two TickCount values still gives the
                // elapsed time across the counter's wraparound, because int subtraction wraps the
                // same way.
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - (stoppedMilliseconds - startMilliseconds));
                
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
            {
                // ServiceController throws InvalidOperationException for a service that does not
                // exist or cannot be controlled, and WaitForStatus a TimeoutException when the
                // time runs out. The warning names the service, and false tells the caller to stop
                // its chain of restarts.
                MessageBox.Show(string.Format(AR.ErrorMessageRestartServiceStringFormat, serviceName),
                                AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            finally
            {
                service.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Saves the settings to the configuration files
        /// </summary>
        /// <returns>False when the settings could not be saved</returns>
        private bool SaveFiles()
        {
            try
            {
                if (IsExecutionAvailable)
                {
                    ExecutionServerPropertiesConstruct sNewExecConfig = new ExecutionServerPropertiesConstruct();
                    switch (cboExecDatabaseType.SelectedIndex)
                    {
                        // The index-to-store mapping must follow the ComboBox item order in the
                        // XAML: Local Database, SQL Server, SQL Server Express, IBM DB2. With no
                        // selection (-1), DataStore is not assigned.
                        case 0:
                            sNewExecConfig.DataStore = DataStoreType.MsAccess;
                            break;
                        case 1:
                            sNewExecConfig.DataStore = DataStoreType.SqlServer2008;
                            break;
                        case 2:
                            sNewExecConfig.DataStore = DataStoreType.SqlServerExpress2005;
                            break;
                        case 3:
                            sNewExecConfig.DataStore = DataStoreType.Db2;
                            break;
                    }

                    sNewExecConfig.ConnectionString = this.eServerProperties.DataBase.NewConnectionString;
                    // UInt16.Parse limits ports to 0–65535. An empty, non-numeric or larger value
                    // throws; the catch below reports it, and the restart prompt is skipped.
                    sNewExecConfig.ExecutionServerPort = UInt16.Parse(txtExecServerPort.Text.Trim());
                    sNewExecConfig.InterServerPort = UInt16.Parse(txtExecInterPort.Text.Trim());

                    string execConfigFile = InfoManager.ServerDatabaseFolder + "\\ExecutionServer.config.xml";
                    //Before saving new setting, save the old setting for backup
                    if (File.Exists(execConfigFile))
                    {
                        // The backup name appends a 17-digit local timestamp, down to
                        // milliseconds, to the full file name, so each save leaves its own copy.
                        // Nothing here removes old backups.
                        File.Copy(execConfigFile,
                                  string.Format("{0}.{1:yyyyMMddHHmmssfff}", execConfigFile, DateTime.Now));
                    }
                    sNewExecConfig.SaveToXml(execConfigFile);
                }



                // The execution file is written before this part runs, so a failure here leaves
                // the new execution file in place.
                if (IsManagementAvailable)
                {
                    ManagementServerPropertiesConstruct sNewMgtConfig = new ManagementServerPropertiesConstruct();

                    // With the checkbox set, the management file takes the execution server's type
                    // and accepted connection string. The management panel's own database fields
                    // are ignored, but its ports and host are still used.
                    if (chkSameSetting.IsChecked.Value)
                    {
                        switch (cboExecDatabaseType.SelectedIndex)
                        {
                            case 0:
                                sNewMgtConfig.DataStore = DataStoreType.MsAccess;
                                break;
                            case 1:
                                sNewMgtConfig.DataStore = DataStoreType.SqlServer2008;
                                break;
                            case 2:
                                sNewMgtConfig.DataStore = DataStoreType.SqlServerExpress2005;
                                break;
                            case 3:
                                sNewMgtConfig.DataStore = DataStoreType.Db2;
                                break;
                        }

                        sNewMgtConfig.ConnectionString = this.eServerProperties.DataBase.NewConnectionString;
                    }
                    else
                    {
                        switch (cboMgtDatabaseType.SelectedIndex)
                        {
                            case 0:
                                sNewMgtConfig.DataStore = DataStoreType.MsAccess;
                                break;
                            case 1:
                                sNewMgtConfig.DataStore = DataStoreType.SqlServer2008;
                                break;
                            case 2:
                                sNewMgtConfig.DataStore = DataStoreType.SqlServerExpress2005;
                                break;
                            case 3:
                                sNewMgtConfig.DataStore = DataStoreType.Db2;
                                break;
                        }

                        sNewMgtConfig.ConnectionString = this.mServerProperties.DataBase.NewConnectionString;
                    }

                    sNewMgtConfig.ManagementServerPort = UInt16.Parse(txtMgtServerPort.Text.Trim());
                    sNewMgtConfig.InterServerPort = UInt16.Parse(txtMgtInterPort.Text.Trim());
                    sNewMgtConfig.ExecutionServerHost = txtMgtExecHost.Text.Trim();

                    string mgtConfigFile = InfoManager.ServerDatabaseFolder + "\\ManagementServer.config.xml";
                    //Before saving new setting, save the old setting for backup
                    if (File.Exists(mgtConfigFile))
                    {
                        File.Copy(mgtConfigFile,
                                  string.Format("{0}.{1:yyyyMMddHHmmssfff}", mgtConfigFile, DateTime.Now));
                    }
                    sNewMgtConfig.SaveToXml(mgtConfigFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(AR.ErrorMessageSaveSettingsStringFormat, Environment.NewLine, ex.Message),
                                AR.MainWindowCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // The restart question is asked only after both files were written without error.
            if (MessageBoxResult.Yes == MessageBox.Show(AR.QuestionMessageRestartService, AR.MainWindowCaption, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                // Start the progress circle
                ProgressCircleShowing(true);
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    worker.DoWork += new DoWorkEventHandler(backgroundThread_RestartServices);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundThread_RestartServicesCompleted);
                    // RunWorkerAsync returns at once and the restart runs on a pool thread.
                    // RunWorkerCompleted comes back on the UI thread, where the progress layer is
                    // hidden and, after OK, the window closed.
                    worker.RunWorkerAsync();
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the state of completing in user interface.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundThread_RestartServicesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Stop Progress circle
            ProgressCircleShowing(false);
            if (closeAfterRestart)
                this.Close();
        }

        /// <summary>
        /// Restarts the services when the settings are applied.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void backgroundThread_RestartServices(object sender, DoWorkEventArgs e)
        {
            if (IsExecutionAvailable)
            {
                // The execution server restarts first, and the management server restarts only if
                // that succeeded. Each service gets 30 s for stop and start together.
                if (RestartService("Belvenex Enterprise 2022 Execution Server", 30000))
                {
                    if (IsManagementAvailable)
                        RestartService("Belvenex Enterprise 2022 Management Server", 30000);
                }
            }
            else if (IsManagementAvailable)
            {
                RestartService("Belvenex Enterprise 2022 Management Server", 30000);
            }
        }

        /// <summary>
        /// Calls a help file to show relative topics.
        /// </summary>
        /// <param name="IsDetail"></param>
        private void LaunchHelpFile(bool IsDetail)
        {
            if (IsDetail)
            {
                HelpManager.OpenTopic(HelpTopics.ConfigurationEditor);
            }
            else
            {
                HelpManager.OpenTopic(HelpTopics.BPAServer);
            }
        }

        /// <summary>
        /// Shows the backgroud layer and the progress circle while the operation is running.
        /// </summary>
        /// <param name="show"></param>
        private void ProgressCircleShowing(bool show)
        {
            if (show)
            {
                progressCircle.LoadGif(Properties.Resources.circle);
                // While visible, the layer spans both grid rows with a semi-transparent fill over
                // every control.
                progressLayer.Visibility = Visibility.Visible;
                progressCircle.StartAnimate();
            }
            else
            {
                progressLayer.Visibility = Visibility.Hidden;
                progressCircle.StopAnimate();
            }
        }

        #region window event

        /// <summary>
        /// Brings into view when the window was expanded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ((DockPanel)((Expander)sender).Content).BringIntoView();
        }

        /// <summary>
        /// Resets the unaccepted connection settings when an expander is folded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing discards edits not yet accepted and closes the panel, the same as
            // pressing ConfigureCancel.
            if (((Expander)sender).Name == "ExecExpander" && btnExecConfigure.Content.ToString() == AR.ConfigureCancel)
            {
                //Reset to the origin setting
                btnExecConfigure.Content = AR.Configure;
                this.eServerProperties.ReloadDataStoreProperties();
                this.pnlExecConfiguration.DataContext = null;
                AnimateConfigPanel(pnlExecConfiguration.Height == 0, pnlExecConfiguration);
            }
            else if (((Expander)sender).Name == "MgtExpander" && btnMgtConfigure.Content.ToString() == AR.ConfigureCancel)
            {
                //Reset to the origin setting
                btnMgtConfigure.Content = AR.Configure;
                this.mServerProperties.ReloadDataStoreProperties();
                this.pnlMgtConfiguration.DataContext = null;
                AnimateConfigPanel(pnlMgtConfiguration.Height == 0, pnlMgtConfiguration);
            }
        }

        /// <summary>
        /// Sets up the configuration panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboExecDatabaseType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Closes the configuration panel if it was opened
            AnimateConfigPanel(false, pnlExecConfiguration);

            //Re-setup the configuration panel if Configure button is blocked
            if (btnExecConfigure.Content.ToString() != AR.Configure)
            {
                SetupExecConfigPanel();
                pnlExecConfiguration.DataContext = eServerProperties.DataBase;
            }
        }

        /// <summary>
        /// Sets up the configuration panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboMgtDatabaseType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Closes the configuration panel if it was opened
            AnimateConfigPanel(false, pnlMgtConfiguration);

            //Re-setup the configuration panel if Configure button is blocked
            if (btnMgtConfigure.Content.ToString() != AR.Configure)
            {
                SetupMgtConfigPanel();
                pnlMgtConfiguration.DataContext = mServerProperties.DataBase;
            }
        }

        /// <summary>
        /// Opens/Closes the configuration panel for execution server settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExecConfigure_Click(object sender, RoutedEventArgs e)
        {
            // The button caption doubles as the panel state. ConfigureCancel means the panel is
            // open with edits not yet accepted, and Configure means it is closed. Collapse,
            // selection change, Accept and Reset all test or restore this caption.
            if (btnExecConfigure.Content.ToString() == AR.Configure)
            {
                btnExecConfigure.Content = AR.ConfigureCancel;
                SetupExecConfigPanel();

                // This is bound only after SetupExecConfigPanel, which clears DataContext first.
                // For the local database, the Data Link dialog has already closed by this point.
                pnlExecConfiguration.DataContext = eServerProperties.DataBase;
            }
            else
            {
                //Reset to the origin setting
                btnExecConfigure.Content = AR.Configure;
                this.eServerProperties.ReloadDataStoreProperties();
                this.pnlExecConfiguration.DataContext = null;

                // Passing Height == 0 toggles the panel: a closed panel opens and an open one
                // closes.
                AnimateConfigPanel(pnlExecConfiguration.Height == 0, pnlExecConfiguration);
            }
        }

        /// <summary>
        /// Opens/Closes the configuration panel for management server settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMgtConfigure_Click(object sender, RoutedEventArgs e)
        {
            pnlMgtConfiguration.DataContext = null;
            if (btnMgtConfigure.Content.ToString() == AR.Configure)
            {
                btnMgtConfigure.Content = AR.ConfigureCancel;
                SetupMgtConfigPanel();

                pnlMgtConfiguration.DataContext = mServerProperties.DataBase;
            }
            else
            {
                //Reset to the origin setting
                btnMgtConfigure.Content = AR.Configure;
                this.mServerProperties.ReloadDataStoreProperties();
                this.pnlMgtConfiguration.DataContext = null;

                //Closes the configuration panel
                AnimateConfigPanel(pnlMgtConfiguration.Height == 0, pnlMgtConfiguration);
            }
        }

        /// <summary>
        /// Once the first time the window show up, the tooltip will not draw on top. This timer is time out
        /// mechanism to make it work.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void validationTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            // GetBindingExpression returns null when SecurePassword has no binding, and then
            // nothing is pushed.
            BindingExpression txtPasswordExpression = ((PasswordBox)timer.Tag).GetBindingExpression(PasswordBox.SecurePasswordProperty);
            if (txtPasswordExpression != null)
                txtPasswordExpression.UpdateSource();
        }

        /// <summary>
        /// Executes when the Test button is clicked for the execution server configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExecTest_Click(object sender, RoutedEventArgs e)
        {
            // This tests the fields as typed. The accepted connection string is neither used nor
            // changed.
            string myConnectionString = BuildExecConnectionString();
            // Index 1 and no selection keep this SqlServer2008 default.
            DataStoreType datastore = DataStoreType.SqlServer2008;

            switch (cboExecDatabaseType.SelectedIndex)
            {
                case 0:
                    datastore = DataStoreType.MsAccess;
                    break;
                case 2:
                    datastore = DataStoreType.SqlServerExpress2005;
                    break;
                case 3:
                    datastore = DataStoreType.Db2;
                    break;
            }

            ProgressCircleShowing(true);
            MigrationManager.TestDataStoreConnection(datastore, myConnectionString, true);
            ProgressCircleShowing(false);
        }

        /// <summary>
        /// Executes when the Test button is clicked for the management server configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMgtTest_Click(object sender, RoutedEventArgs e)
        {
            string myConnectionString = BuildMgtConnectionString();
            DataStoreType datastore = DataStoreType.SqlServer2008;

            switch (cboMgtDatabaseType.SelectedIndex)
            {
                case 0:
                    datastore = DataStoreType.MsAccess;
                    break;
                case 2:
                    datastore = DataStoreType.SqlServerExpress2005;
                    break;
                case 3:
                    datastore = DataStoreType.Db2;
                    break;
            }

            ProgressCircleShowing(true);
            MigrationManager.TestDataStoreConnection(datastore, myConnectionString, true);
            ProgressCircleShowing(false);
        }

        /// <summary>
        /// Executes when the Acceptence button is clicked in the execution server settings panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExecAcceptConnection_Click(object sender, RoutedEventArgs e)
        {
            // Only the in-memory string changes here. It reaches the config file on OK or Apply.
            this.eServerProperties.DataBase.NewConnectionString = BuildExecConnectionString();
            btnExecConfigure.Content = AR.Configure;
            pnlExecConfiguration.DataContext = null;
            AnimateConfigPanel(pnlExecConfiguration.Height == 0, pnlExecConfiguration);
        }

        /// <summary>
        /// Executes when the Acceptence button is clicked in the management server settings panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMgtAcceptConnection_Click(object sender, RoutedEventArgs e)
        {
            this.mServerProperties.DataBase.NewConnectionString = BuildMgtConnectionString();
            btnMgtConfigure.Content = AR.Configure;
            pnlMgtConfiguration.DataContext = null;
            AnimateConfigPanel(pnlMgtConfiguration.Height == 0, pnlMgtConfiguration);
        }

        /// <summary>
        /// Executes when the Apply button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            SaveFiles();
        }

        /// <summary>
        /// Executes when the OK button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The window stays open when saving failed, and closes only after a service restart ends.
            if (SaveFiles())
            {
                if (progressLayer.Visibility == Visibility.Visible)
                    closeAfterRestart = true;
                else
                    this.Close();
            }
        }

        /// <summary>
        /// Throw away modified data and reload the original data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            // Only the clicked section's panel and edit state are reset here.
            if (button.Name == "btnResetExec" && IsExecutionAvailable)
            {
                btnExecConfigure.Content = AR.Configure;
                eServerProperties.ReloadDataStoreProperties();
                this.pnlExecConfiguration.DataContext = null;
                AnimateConfigPanel(false, pnlExecConfiguration);
            }

            if (button.Name == "btnResetMgt" && IsManagementAvailable)
            {
                // Reset also turns off sharing of the execution database settings.
                this.chkSameSetting.IsChecked = false;
                btnMgtConfigure.Content = AR.Configure;
                mServerProperties.ReloadDataStoreProperties();
                this.pnlMgtConfiguration.DataContext = null;
                AnimateConfigPanel(false, pnlMgtConfiguration);
            }

            // LoadFiles then rebuilds both sections from disk.
            LoadFiles();
        }

        /// <summary>
        /// Executes when the Cancel button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Edits are discarded only after the user confirms.
            if (MessageBoxResult.Yes == MessageBox.Show(AR.ExitNoSaveConfirmation, AR.MainWindowCaption, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                Close();
            }
        }

        /// <summary>
        /// Executes when the Help button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            LaunchHelpFile(true);
        }

        /// <summary>
        /// Detects when the user press F1/Ctrl-H key on the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F1:
                    // F1 opens the general server topic, while the Help button and Ctrl+H open the
                    // editor topic.
                    LaunchHelpFile(false);
                    break;
                case Key.H:
                    // Modifiers must equal Control exactly, so Ctrl+Shift+H does not open help.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        LaunchHelpFile(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Executes when tthe ESC key is pressed on a text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ((TextBox)sender).Undo();
                    break;
            }
        }

        /// <summary>
        /// Executes when the execution server's password is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExecPassword_PasswordChanged(object sender, RoutedPropertyChangedEventArgs<SecureString> e)
        {
            PasswordBox txtPassword = sender as PasswordBox;
            DataStoreProperties properties = pnlExecConfiguration.DataContext as DataStoreProperties;
            properties.Password = txtPassword.Password;
        }

        /// <summary>
        /// Executes when the management server's password is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMgtPassword_PasswordChanged(object sender, RoutedPropertyChangedEventArgs<SecureString> e)
        {
            PasswordBox txtPassword = sender as PasswordBox;
            DataStoreProperties properties = pnlMgtConfiguration.DataContext as DataStoreProperties;
            properties.Password = txtPassword.Password;
        }
        #endregion
    }
}
