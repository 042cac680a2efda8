// The phone's screen as text: page, visible texts in tree order, list items, buttons, app bar, open popups and the busy bar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Maps;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    internal static class Screen
    {
        /// <summary>A visible element, with the list and list item it sits in, if any.</summary>
        internal class Visible
        {
            public FrameworkElement Element;
            public ListBox List;
            public FrameworkElement Item;
        }

        /// <summary>What the user can touch: open popups above the page.</summary>
        public static IEnumerable<FrameworkElement> Roots(PhoneApplicationFrame frame)
        {
            List<FrameworkElement> roots;
            lock (Popup.Open)
                roots = Popup.Open.Cast<FrameworkElement>().ToList();
            if (frame != null && frame.Content is FrameworkElement)
                roots.Add((FrameworkElement)frame.Content);
            return roots;
        }

        public static IEnumerable<Visible> VisibleTree(FrameworkElement e, ListBox list = null, FrameworkElement item = null)
        {
            if (e.Visibility == Visibility.Collapsed)
                yield break;
            yield return new Visible() { Element = e, List = list, Item = item };
            ListBox inner = e as ListBox;
            foreach (FrameworkElement child in e.LogicalChildren.ToList())
                foreach (Visible v in VisibleTree(child, inner ?? list, inner != null ? child : item))
                    yield return v;
        }

        public static string Render(PhoneApplicationFrame frame)
        {
            var lines = new List<string>() { "== " + (frame == null ? "" : frame.CurrentSource) + " ==" };
            PhoneApplicationPage page = frame == null ? null : frame.Content as PhoneApplicationPage;
            if (page != null)
            {
                Render(page, lines);
                ApplicationBar bar = page.ApplicationBar;
                if (bar != null && bar.IsVisible && bar.Buttons.Count > 0)
                    lines.Add("appbar: " + string.Join(" ", bar.Buttons.Select(b => "[" + b.Text + "]")));
                if (bar != null && bar.IsVisible && bar.MenuItems.Count > 0)
                    lines.Add("menu: " + string.Join(" ", bar.MenuItems.Select(b => "[" + b.Text + "]")));
            }
            foreach (FrameworkElement popup in Roots(null))
            {
                lines.Add("-- popup --");
                Render(popup, lines);
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static void Render(FrameworkElement e, List<string> lines)
        {
            if (e.Visibility == Visibility.Collapsed)
                return;
            ListBox list = e as ListBox;
            if (list != null)
            {
                foreach (FrameworkElement item in list.Containers.ToList())
                {
                    var parts = new List<string>();
                    Render(item, parts);
                    lines.Add("- " + string.Join(" | ", parts));
                }
                return;
            }
            string text = Text(e);
            if (text != null)
                lines.Add(text.Replace("\r\n", " ").Replace('\n', ' '));
            foreach (FrameworkElement child in e.LogicalChildren.ToList())
                Render(child, lines);
        }

        private static string Text(FrameworkElement e)
        {
            TextBlock textBlock = e as TextBlock;
            RadioButton radio = e as RadioButton;
            ToggleButton toggle = e as ToggleButton;
            Button button = e as Button;
            Image image = e as Image;
            Map map = e as Map;
            if (textBlock != null)
                return string.IsNullOrEmpty(textBlock.Text) ? null : textBlock.Text;
            if (radio != null)
                return (radio.IsChecked == true ? "(o) " : "( ) ") + radio.Content;
            if (toggle != null)
                return (toggle.IsChecked == true ? "[x] " : "[ ] ") + toggle.Content;
            if (button != null)
                return "[" + button.Content + "]";
            if (image != null && image.Source is BitmapImage)
                return "(" + Path.GetFileNameWithoutExtension(((BitmapImage)image.Source).UriSource.OriginalString) + ")";
            if (e is ProgressBar)
                return "(busy)";
            if (map != null)
                return "[map " + map.Center + " zoom " + map.ZoomLevel + "]";
            return null;
        }
    }
}
