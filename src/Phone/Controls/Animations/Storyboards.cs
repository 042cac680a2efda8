/*
 * Each transition is one DoubleAnimation spliced from shared fragments into a constant XAML
 * string, so every storyboard shares the same opening tag, property path and closing tag.
 * Turnstile strings set no Storyboard.TargetName, while continuum strings name ContinuumElement.
 */
namespace SystemView.Phone.Controls.Animations
{
    /// <summary>
    /// The XAML of the page transitions, loaded with XamlReader.Load by the animators. Turnstile
    /// storyboards turn the whole page around its left edge; continuum ones move the element named
    /// ContinuumElement.
    /// </summary>
    public static class Storyboards
    {
        /// <summary>
        /// The default XML namespace lets XamlReader.Load resolve Storyboard and DoubleAnimation.
        /// </summary>
        private const string Open = "<Storyboard xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        private const string Close = "</Storyboard>";
        /// <summary>
        /// This path resolves only when the target's Projection is a PlaneProjection.
        /// </summary>
        private const string RotationY = "Storyboard.TargetProperty=\"(UIElement.Projection).(PlaneProjection.RotationY)\"";
        private const string TranslateY = "Storyboard.TargetName=\"ContinuumElement\" Storyboard.TargetProperty=\"(UIElement.RenderTransform).(CompositeTransform.TranslateY)\"";

        /// <summary>
        /// In-animations run 0.35 s and out ones 0.25 s. Forward out ends at 50, where backward in
        /// starts, and backward out ends at -80, where forward in starts.
        /// </summary>
        public const string TurnstileForwardInStoryboard = Open + "<DoubleAnimation " + RotationY + " From=\"-80\" To=\"0\" Duration=\"0:0:0.35\"/>" + Close;
        public const string TurnstileForwardOutStoryboard = Open + "<DoubleAnimation " + RotationY + " From=\"0\" To=\"50\" Duration=\"0:0:0.25\"/>" + Close;
        public const string TurnstileBackwardInStoryboard = Open + "<DoubleAnimation " + RotationY + " From=\"50\" To=\"0\" Duration=\"0:0:0.35\"/>" + Close;
        public const string TurnstileBackwardOutStoryboard = Open + "<DoubleAnimation " + RotationY + " From=\"0\" To=\"-80\" Duration=\"0:0:0.25\"/>" + Close;
        public const string DefaultStoryboard = Open + "<DoubleAnimation " + RotationY + " From=\"-30\" To=\"0\" Duration=\"0:0:0.2\"/>" + Close;

        /// <summary>
        /// Backward out ends at -70, the value backward in starts from.
        /// </summary>
        public const string ContinuumForwardInStoryboard = Open + "<DoubleAnimation " + TranslateY + " From=\"150\" To=\"0\" Duration=\"0:0:0.15\"/>" + Close;
        public const string ContinuumForwardOutStoryboard = Open + "<DoubleAnimation " + TranslateY + " From=\"0\" To=\"73\" Duration=\"0:0:0.15\"/>" + Close;
        public const string ContinuumBackwardInStoryboard = Open + "<DoubleAnimation " + TranslateY + " From=\"-70\" To=\"0\" Duration=\"0:0:0.15\"/>" + Close;
        public const string ContinuumBackwardOutStoryboard = Open + "<DoubleAnimation " + TranslateY + " From=\"0\" To=\"-70\" Duration=\"0:0:0.15\"/>" + Close;
    }
}
