/*
 * Sets up the WPF application so the standard Help command on any window opens a help file, and so
 * the configuration window opens a topic that matches its selected tab. Also keeps a configuration
 * session identifier on the running App instance, which static members create, read and clear.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Control = System.Windows.Forms.Control;
using Help = System.Windows.Forms.Help;
using IxsaRen.ExchangeRateImport.Configuration;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
        : Application
    {
        #region Constructor
        public App()
        {
            InitializeComponent();
            // A class-level binding on Window applies to every window, including ones opened
            // later, so the Help command (F1 by default) reaches the private handler below without
            // each window binding it.
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(ApplicationCommands.Help, new ExecutedRoutedEventHandler(ShowHelp)));
        }
        #endregion

        #region Configuration Session
        /// <summary>
        /// Guid.Empty marks that no session is open: EndConfigSession stores it, and it is the
        /// field's initial value.
        /// </summary>
        private Guid currentConfigSessionField;
        internal static Guid CurrentConfigSession
        {
            get
            {
                App currentInstance = (App)App.Current;
                return currentInstance.currentConfigSessionField;
            }
        }
        internal static void EndConfigSession()
        {
            App currentInstance = (App)App.Current;
            currentInstance.currentConfigSessionField = Guid.Empty;
        }

        internal static Guid NewConfigSession()
        {
            App currentInstance = (App)App.Current;
            currentInstance.currentConfigSessionField = Guid.NewGuid();
            // Returns the identifier just stored, read back through the property.
            return CurrentConfigSession;
        }
        #endregion

        internal static bool ShowHelp(Window owner)
        {
            return ShowHelp(owner, null);
        }
        internal static bool ShowHelp(Window owner, string topic)
        {
            if (File.Exists(AppSettings.HelpPathname))
            {
                // Windows Forms Help.ShowHelp needs a parent Control, so a temporary one is
                // created and disposed once the call returns.
                using (Control dummyControl = new Control())
                {
                    if (topic == null)
                        Help.ShowHelp(dummyControl, AppSettings.HelpPathname);
                    else
                        Help.ShowHelp(dummyControl, AppSettings.HelpPathname, topic);
                }
                // True only means the file existed and the call was made, not that the viewer
                // opened.
                return true;
            }
            else
            {
                MessageBox.Show(owner, "Help file \"" + AppSettings.HelpPathname + "\" not found.", "Error", MessageBoxButton.OK);
                return false;
            }
        }

        private void ShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            string topic = null;
            // Any window other than the configuration window keeps topic null, so the help file
            // opens at its default page.
            ConfigurationWindow config = sender as ConfigurationWindow;
            if (config != null)
            {

                // A selected tab that matches none of these four types also leaves topic null.
                if (config.configurationTabControl.SelectedContent is DatabaseTabItemControl)
                    topic = HelpTopics.ConfigurationDatabaseSetup;
                else if (config.configurationTabControl.SelectedContent is RegistrationTabItemControl)
                    topic = HelpTopics.ConfigurationRegistrationSetup;
                else if (config.configurationTabControl.SelectedContent is ServiceTabItemControl)
                    topic = HelpTopics.ConfigurationServiceSetup;
                else if (config.configurationTabControl.SelectedContent is CurrencyTabItemControl)
                    topic = HelpTopics.ConfigurationCurrencySetup;
            }
            ShowHelp(sender as Window, topic);
        }
    }
}
