/*
 * Parses the forward-out XAML from Storyboards into this animator's Storyboard at construction.
 */
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace SystemView.Phone.Controls.Animations
{
    public class ContinuumForwardOutAnimator : ContinuumAnimator
    {
        public ContinuumForwardOutAnimator()
        {
            // XamlReader.Load throws if the text is not valid XAML.
            Storyboard = XamlReader.Load(Storyboards.ContinuumForwardOutStoryboard) as Storyboard;
        }
    }
}
