/*
 * A continuum animator whose Storyboard comes from the forward-in XAML in Storyboards.
 */
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace SystemView.Phone.Controls.Animations
{
    public class ContinuumForwardInAnimator : ContinuumAnimator
    {
        public ContinuumForwardInAnimator()
        {
            // A non-Storyboard root leaves Storyboard null because the as cast fails quietly.
            Storyboard = XamlReader.Load(Storyboards.ContinuumForwardInStoryboard) as Storyboard;
        }
    }
}
