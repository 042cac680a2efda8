using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using SystemView.Phone.Controls.Animations;

namespace SystemView.Phone.Controls
{
    /// <summary>
    /// A page that plays an in animation when it is shown and an out animation before it is left:
    /// the navigation away is held until the out animation completes, then made again. It also
    /// carries the busy bar and the ad that each category page places.
    /// </summary>
    public class AnimatedBasePage : PhoneApplicationPage
    {
        private bool isAnimatingOut;
        private bool outAnimationDone;

        protected ProgressBar performanceProgressBar = new ProgressBar() { IsIndeterminate = true, Visibility = Visibility.Collapsed };

        // The ad SDK's documented test ids: the stand-in shows no ad anyway.
        protected AdControl MicrosoftAd = new AdControl() { ApplicationId = "test_client", AdUnitId = "Image480_80" };

        /// <summary>The element the page's own turnstile animations turn, usually LayoutRoot.</summary>
        public FrameworkElement AnimationContext { get; set; }

        /// <summary>
        /// The animation for a transition; pages override it. By default the whole AnimationContext
        /// turns like a turnstile.
        /// </summary>
        protected virtual AnimatorHelperBase GetAnimation(AnimationType animationType, Uri toOrFrom)
        {
            AnimatorHelperBase animator;
            switch (animationType)
            {
                case AnimationType.NavigateForwardIn:
                    animator = new TurnstileForwardInAnimator();
                    break;
                case AnimationType.NavigateBackwardIn:
                    animator = new TurnstileBackwardInAnimator();
                    break;
                case AnimationType.NavigateForwardOut:
                    animator = new TurnstileForwardOutAnimator();
                    break;
                default:
                    animator = new TurnstileBackwardOutAnimator();
                    break;
            }
            animator.RootElement = AnimationContext;
            return animator;
        }

        public static AnimatorHelperBase GetContinuumAnimation(FrameworkElement element, AnimationType animationType)
        {
            AnimatorHelperBase animator;
            switch (animationType)
            {
                case AnimationType.NavigateForwardIn:
                    animator = new ContinuumForwardInAnimator();
                    break;
                case AnimationType.NavigateBackwardIn:
                    animator = new ContinuumBackwardInAnimator();
                    break;
                case AnimationType.NavigateForwardOut:
                    animator = new ContinuumForwardOutAnimator();
                    break;
                default:
                    animator = new ContinuumBackwardOutAnimator();
                    break;
            }
            animator.RootElement = element;
            return animator;
        }

        /// <summary>Plays the default storyboard on the element each time it is loaded.</summary>
        protected void AttachStoryboard(FrameworkElement element)
        {
            element.Loaded += (sender, e) => new DefaultPageAnimator() { RootElement = element }.Begin(null);
        }

        /// <summary>Shows the busy bar while SystemInfo has lookups running.</summary>
        protected void checkProgressBarStatus_Handler()
        {
            performanceProgressBar.Visibility = ItemDataSource.SystemInfo.ActiveItemCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            isAnimatingOut = false;
            outAnimationDone = false;
            ItemDataSource.CheckProgressBarStatus += checkProgressBarStatus_Handler;
            AnimatorHelperBase animation = GetAnimation(e.NavigationMode == NavigationMode.Back ? AnimationType.NavigateBackwardIn : AnimationType.NavigateForwardIn, e.Uri);
            if (animation != null)
            {
                animation.Begin(null);
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            if (outAnimationDone)
            {
                return;
            }
            AnimatorHelperBase animation = isAnimatingOut ? null : GetAnimation(e.NavigationMode == NavigationMode.Back ? AnimationType.NavigateBackwardOut : AnimationType.NavigateForwardOut, e.Uri);
            if (animation == null && !isAnimatingOut)
            {
                return;
            }
            // Held here; the same navigation is made again once the out animation has completed.
            e.Cancel = true;
            if (animation != null)
            {
                isAnimatingOut = true;
                animation.Begin(delegate
                {
                    outAnimationDone = true;
                    if (e.NavigationMode == NavigationMode.Back)
                    {
                        NavigationService.GoBack();
                    }
                    else
                    {
                        NavigationService.Navigate(e.Uri);
                    }
                });
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ItemDataSource.CheckProgressBarStatus -= checkProgressBarStatus_Handler;
        }
    }
}
