/*
 * Builds its Storyboard by parsing the backward-out XAML text held in Storyboards.
 */
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace SystemView.Phone.Controls.Animations
{
    public class ContinuumBackwardOutAnimator : ContinuumAnimator
    {
        public ContinuumBackwardOutAnimator()
        {
            // Parsing runs on every construction, so each instance gets its own Storyboard object.
            Storyboard = XamlReader.Load(Storyboards.ContinuumBackwardOutStoryboard) as Storyboard;
        }
    }
}
