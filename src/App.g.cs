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
    public partial class App : System.Windows.Application {
        
        /// <summary>
        /// Set by the first InitializeComponent call, so App.xaml loads only once.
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/SystemView;component/App.xaml", System.UriKind.Relative));
        }
    }
}
