using System.Windows;
using System.Windows.Media;

namespace SystemView.Phone.Extensions
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// The element's plane projection. With create, one is made and set when the element has
        /// none; otherwise the result can be null.
        /// </summary>
        public static PlaneProjection GetPlaneProjection(this UIElement element, bool create)
        {
            PlaneProjection projection = element.Projection as PlaneProjection;
            if (projection == null && create)
            {
                projection = new PlaneProjection();
                element.Projection = projection;
            }
            return projection;
        }
    }
}
