/*
 * Wraps storyboards for page transitions. AnimatorHelperBase restarts a storyboard from time zero,
 * runs a completion action once when it finishes, and has helpers that point storyboard children
 * at elements. TurnstileAnimator points every child at RootElement and pivots its plane projection
 * on the left edge before starting. The four turnstile subclasses each parse their storyboard from
 * XAML once and share it across all their instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Media;
using SystemView.Phone.Extensions;
using SystemView.Phone.Controls.Animations;

namespace SystemView.Phone.Controls.Animations
{
    public abstract class AnimatorHelperBase
    {
        private Action _oneTimeAction;

        public Storyboard Storyboard { get; set; }

        protected AnimatorHelperBase()
        {
        }

        /// <summary>
        /// Unsubscribes first so a shared storyboard does not call this handler again on its next
        /// run. The action is cleared before it runs, so it fires only once.
        /// </summary>
        private void OnCompleted(object sender, EventArgs e)
        {
            Storyboard.Completed -= OnCompleted;

            var action = _oneTimeAction;
            if (action != null)
            {
                _oneTimeAction = null;
                action();
            }
        }

        public virtual void Begin(Action completionAction)
        {
            // Stop followed by Begin restarts from the beginning even if the storyboard is already
            // running, and the seek applies the frame at time zero immediately.
            Storyboard.Stop();
            Storyboard.Begin();
            Storyboard.SeekAlignedToLastTick(TimeSpan.Zero);
            Storyboard.Completed += OnCompleted;

            // A second Begin before completion replaces the pending action, so only the latest one
            // runs.
            _oneTimeAction = completionAction;
        }



        public void SetTargets(Dictionary<string, FrameworkElement> targets, Storyboard sb)
        {
            foreach (var kvp in targets)
            {
                // Children are matched by their Storyboard.TargetName. A key with no matching
                // child changes nothing, and several children can share one key.
                var elements = from t in sb.Children
                               where Storyboard.GetTargetName(t) == kvp.Key
                               select t;

                foreach (var e in elements)
                {
                    Storyboard.SetTarget(e, kvp.Value);
                }
            }
        }

        public void SetTargets(Dictionary<string, FrameworkElement> targets)
        {
            this.SetTargets(targets, this.Storyboard);
        }


        public void SetTarget(FrameworkElement target)
        {
            foreach (var t in this.Storyboard.Children)
            {
                Storyboard.SetTarget(t, target);
            }
        }

        public FrameworkElement RootElement { get; set; }

    }

    public class TurnstileAnimator : AnimatorHelperBase
    {
        public override void Begin(Action completionAction)
        {
            if (this.PrepareElement(RootElement))
            {
                (this.RootElement.Projection as PlaneProjection).CenterOfRotationX = 0;
                // The shared storyboard is stopped before its children are retargeted, so it is
                // not running against another element while they change.
                this.Storyboard.Stop();
                this.SetTarget(this.RootElement);
            }
            base.Begin(completionAction);
        }

        bool PrepareElement(UIElement element)
        {
            if (element.GetPlaneProjection(true) == null)
            {
                return false;
            }

            return true;
        }
    }

    public class TurnstileForwardInAnimator : TurnstileAnimator
    {
        /// <summary>
        /// Static, so every TurnstileForwardInAnimator uses one storyboard, and retargeting it for
        /// one page affects all instances.
        /// </summary>
        static Storyboard _storyboard;
        public TurnstileForwardInAnimator()
        {
            if (_storyboard == null)
            {
                _storyboard = XamlReader.Load(Storyboards.TurnstileForwardInStoryboard) as Storyboard;
            }
            this.Storyboard = _storyboard;
        }
    }

    public class TurnstileForwardOutAnimator : TurnstileAnimator
    {
        static Storyboard _storyboard;
        public TurnstileForwardOutAnimator()
        {
            if (_storyboard == null)
            {
                _storyboard = XamlReader.Load(Storyboards.TurnstileForwardOutStoryboard) as Storyboard;
            }
            this.Storyboard = _storyboard;
        }
    }

    public class TurnstileBackwardInAnimator : TurnstileAnimator
    {
        static Storyboard _storyboard;
        public TurnstileBackwardInAnimator()
        {
            if (_storyboard == null)
            {
                _storyboard = XamlReader.Load(Storyboards.TurnstileBackwardInStoryboard) as Storyboard;
            }
            this.Storyboard = _storyboard;
        }
    }

    public class TurnstileBackwardOutAnimator : TurnstileAnimator
    {
        static Storyboard _storyboard;
        public TurnstileBackwardOutAnimator()
        {
            if (_storyboard == null)
            {
                _storyboard = XamlReader.Load(Storyboards.TurnstileBackwardOutStoryboard) as Storyboard;
            }
            this.Storyboard = _storyboard;
        }
    }

    public class DefaultPageAnimator : TurnstileAnimator
    {

        static Storyboard _storyboard;
        public DefaultPageAnimator()
        {
            if (_storyboard == null)
            {
                _storyboard = XamlReader.Load(Storyboards.DefaultStoryboard) as Storyboard;
            }

            // Each instance assigns a freshly parsed copy of the default storyboard.
            Storyboard = XamlReader.Load(Storyboards.DefaultStoryboard) as Storyboard;
        }
    }

}
