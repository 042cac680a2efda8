/*
 * A continuum animator that gets its Storyboard from XAML text when constructed.
 */
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace SystemView.Phone.Controls.Animations
{
    public class ContinuumBackwardInAnimator : ContinuumAnimator
    {
        public ContinuumBackwardInAnimator()
        {
            // The as cast gives a null Storyboard if the parsed root is not a Storyboard.
            Storyboard = XamlReader.Load(Storyboards.ContinuumBackwardInStoryboard) as Storyboard;
        }
    }
}
