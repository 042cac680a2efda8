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
    public partial class MagicFrameAd : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Button ButtonNow;
        
        internal System.Windows.Controls.Button ButtonLater;
        
        /// <summary>
        /// Set by the first InitializeComponent call, so MagicFrameAd.xaml loads only once.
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/SystemView;component/SubPages/MagicFrameAd.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ButtonNow = ((System.Windows.Controls.Button)(this.FindName("ButtonNow")));
            this.ButtonLater = ((System.Windows.Controls.Button)(this.FindName("ButtonLater")));
        }
    }
}
