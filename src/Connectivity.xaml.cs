/*
 * Declares the named controls of the connectivity page and binds them to the layout in
 * SubPages/Connectivity.xaml. InitializeComponent loads that layout and looks up each element by
 * name with a cast, so these fields stay null until it runs.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SystemView.Phone.Controls;
using SystemView.Phone.Controls.Animations;
using SystemView;


namespace SystemView {
    public partial class ConnectivityPage : SystemView.Phone.Controls.AnimatedBasePage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.StackPanel ConnectivityStackPanel;
        
        internal System.Windows.Controls.ListBox ConnectivityListBox;
        
        /// <summary>
        /// Set before the layout loads, so any later InitializeComponent call returns at once and
        /// the controls are not loaded twice.
        /// </summary>
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/SystemView;component/SubPages/Connectivity.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ConnectivityStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("ConnectivityStackPanel")));
            this.ConnectivityListBox = ((System.Windows.Controls.ListBox)(this.FindName("ConnectivityListBox")));
        }
    }
}
