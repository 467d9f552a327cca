namespace IxsaRen.ExchangeRateImport {
    using System;
    using System.Diagnostics;
    using System.Windows;

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window {

        // constructor
        public AboutWindow() {

#pragma warning disable S1699 // Constructors should only call non-overridable methods
            this.InitializeComponent();
#pragma warning restore S1699 // Constructors should only call non-overridable methods

            // add any initialization after the InitializeComponent() call
            this.Version.Text = AssemblyVersionInfo.ProductVersion;
            this.ReleaseDate.Text = AssemblyVersionInfo.ReleaseDate;
            // The common version and release fields are fixed text set here, not read from the
            // library, so they need editing by hand for each release.
            this.CommonVersion.Text = "18.0.10";
            this.CommonReleaseDate.Text = "2020-06-19";

            // return focus to the owner
            this.Closing += new System.ComponentModel.CancelEventHandler(
                delegate (object s, System.ComponentModel.CancelEventArgs e) {
                    // Owner is null when the window is shown without one, so the focus call is
                    // skipped rather than throwing.
                    if (this.Owner != null) {

                        this.Owner.Focus();
                    }
                });
        }// AboutWindow()

        #region button events
        /// <summary>
        /// The event handler for the OKButton click.
        /// </summary>
        /// <param name="sender">The control where the event originated.</param>
        /// <param name="e">The event arguments.</param>
        private void OKButton_Click(object sender, RoutedEventArgs e) {

            this.Close();
        }// OKButton_Click()

        /// <summary>
        /// The event handler for the SupportButton click.
        /// </summary>
        /// <param name="sender">The control where the event originated.</param>
        /// <param name="e">The event arguments.</param>
        private void SupportButton_Click(object sender, RoutedEventArgs e) {
            // The mailto link is opened through the shell's default mail handler. Nothing waits on
            // it, so the returned process is discarded.
            _ = Process.Start("mailto:support@vendor.example?subject=Please contact me regarding Exchange Rate Import support");
        }// SupportButton_Click()

        #endregion
    }// class AboutWindow
}
