/*
 * Names animation kinds: pivot slides in or out each side, navigation transitions each way, and
 * appear/disappear.
 */
namespace SystemView.Phone.Controls.Animations
{
    public enum AnimationType
    {
        PivotInLeft,
        PivotInRight,
        PivotOutLeft,
        PivotOutRight,

        NavigateBackwardIn,
        NavigateBackwardOut,
        NavigateForwardIn,
        NavigateForwardOut,
        
        Appear,        
        Disappear
    }
}
