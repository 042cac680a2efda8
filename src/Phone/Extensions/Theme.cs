/*
 * Two theme values, Light and Dark; Light is the zero default.
 */
using System.Windows;

namespace SystemView.Phone.Extensions
{
    public enum Theme { Light, Dark }
}
