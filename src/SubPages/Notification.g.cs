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


namespace SystemView.SubPages {
    public partial class Notification : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Grid gridShelter;
        
        internal System.Windows.Controls.Button ButtonOk;
        
        /// <summary>
        /// Set by the first InitializeComponent call, so Notification.xaml loads only once.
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/SystemView;component/SubPages/Notification.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.gridShelter = ((System.Windows.Controls.Grid)(this.FindName("gridShelter")));
            this.ButtonOk = ((System.Windows.Controls.Button)(this.FindName("ButtonOk")));
        }
    }
}
