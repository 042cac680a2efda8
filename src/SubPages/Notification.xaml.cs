/*
 * Shows itself once constructed by becoming the child of a new, open Popup; the OK button closes
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace SystemView.SubPages
{
    public partial class Notification : UserControl
    {
        private Popup newFunctionalities;

        public bool IsPopupOpen
        {
            get { return newFunctionalities != null && newFunctionalities.IsOpen; }
        }

        public Notification()
        {
            InitializeComponent();

            newFunctionalities = new Popup();
            // The control is the popup's content, so creating it is enough to display it.
            newFunctionalities.Child = this;
            newFunctionalities.IsOpen = true;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Hides the popup but keeps the field set, so IsPopupOpen then returns false.
            newFunctionalities.IsOpen = false;
        }
    }
}
