using System;
using System.Collections.Generic;
using System.Windows;

namespace SystemView.Phone.Controls.Animations
{
    /// <summary>
    /// Moves one element of the page (its title) in or out. The continuum storyboards name that
    /// element ContinuumElement, and RootElement is put in its place before each Begin.
    /// </summary>
    public class ContinuumAnimator : AnimatorHelperBase
    {
        public override void Begin(Action completionAction)
        {
            Storyboard.Stop();
            SetTargets(new Dictionary<string, FrameworkElement>() { { "ContinuumElement", RootElement } });
            base.Begin(completionAction);
        }
    }
}
