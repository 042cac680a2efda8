// Stand-in for the Windows Phone platform: the Silverlight controls the app and its XAML use (System.Windows.Controls), object model only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children of a panel: adding one makes the panel its parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.AddChild(item);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement.RemoveChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                FrameworkElement.RemoveChild(item);
            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, whereas Silverlight's TextBlock starts with an empty string,
        /// so code that reads Text before setting it sees null.
        /// </summary>
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Control : FrameworkElement
    {
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                if (content is UIElement)
                    RemoveChild((UIElement)content);
                content = value;
                if (content is UIElement)
                    AddChild((UIElement)content);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (content is FrameworkElement)
                    yield return (FrameworkElement)content;
            }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class HyperlinkButton : Button
    {
    }

    /// <summary>Checked and Unchecked follow IsChecked; a two-way binding writes it back.</summary>
    public class ToggleButton : ContentControl
    {
        private bool? isChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                OnCheckedChanged();
                // Setting IsChecked to null raises Unchecked in this stub, whereas Silverlight's
                // ToggleButton raises its Indeterminate event, which this stub lacks.
                RoutedEventHandler handler = isChecked == true ? Checked : Unchecked;
                if (handler != null)
                    handler(this, new RoutedEventArgs());
                OnValueChanged("IsChecked");
            }
        }

        internal virtual void OnCheckedChanged()
        {
        }
    }

    public class CheckBox : ToggleButton
    {
    }

    /// <summary>Checking one radio button unchecks the others of its group in the same tree.</summary>
    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        internal override void OnCheckedChanged()
        {
            if (IsChecked != true)
                return;
            FrameworkElement root = this;
            while (root.Parent is FrameworkElement)
                root = (FrameworkElement)root.Parent;
            // Radio buttons without a GroupName form one group across the whole tree here, whereas
            // Silverlight groups such buttons by their parent panel.
            foreach (RadioButton other in Descendants(root).OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName)
                    other.IsChecked = false;
        }

        private static IEnumerable<FrameworkElement> Descendants(FrameworkElement e)
        {
            yield return e;
            foreach (FrameworkElement child in e.LogicalChildren)
                foreach (FrameworkElement d in Descendants(child))
                    yield return d;
        }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Makes one copy of ItemTemplate per item, with the item as its DataContext, and makes them
    /// again when the source collection changes.
    /// </summary>
    public class ListBox : Control
    {
        private IEnumerable itemsSource;
        private object selectedItem;
        internal readonly List<FrameworkElement> Containers = new List<FrameworkElement>();

        public DataTemplate ItemTemplate { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (ReferenceEquals(itemsSource, value))
                    return;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= ItemsSource_CollectionChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += ItemsSource_CollectionChanged;
                Regenerate();
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value))
                    return;
                object old = selectedItem;
                selectedItem = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(
                        old == null ? new object[0] : new[] { old },
                        value == null ? new object[0] : new[] { value }));
            }
        }

        public int SelectedIndex
        {
            get { return itemsSource == null || selectedItem == null ? -1 : itemsSource.Cast<object>().ToList().IndexOf(selectedItem); }
            set { SelectedItem = value < 0 ? null : itemsSource.Cast<object>().ElementAt(value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Containers; }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Regenerate();
        }

        private void Regenerate()
        {
            // Regenerating keeps SelectedItem even after that item has left the source, and raises
            // no SelectionChanged; Silverlight's ListBox drops the selection of a removed item.
            foreach (FrameworkElement old in Containers)
                RemoveChild(old);
            Containers.Clear();
            if (itemsSource == null)
                return;
            foreach (object item in itemsSource.Cast<object>().ToList())
            {
                // Each item's template root is its own container and a direct child of the list
                // here, whereas Silverlight's ListBox wraps each item in a ListBoxItem.
                FrameworkElement container = ItemTemplate != null
                    ? (FrameworkElement)ItemTemplate.LoadContent()
                    : new TextBlock() { Text = Convert.ToString(item) };
                container.DataContext = item;
                Containers.Add(container);
                AddChild(container);
            }
        }
    }

    /// <summary>The XAML of an item template, made into elements once per item.</summary>
    public class DataTemplate
    {
        internal System.Xml.Linq.XElement Content;
        internal object Component;

        public DependencyObject LoadContent()
        {
            return XamlLoader.LoadTemplate(this);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>The host shows every open popup above the page.</summary>
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new List<Popup>();
        private UIElement child;
        private bool isOpen;

        public UIElement Child
        {
            get { return child; }
            set
            {
                if (child != null)
                    RemoveChild(child);
                child = value;
                if (child != null)
                    AddChild(child);
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                // Opening or closing raises no Opened or Closed event here, unlike Silverlight's
                // Popup.
                isOpen = value;
                lock (Open)
                {
                    Open.Remove(this);
                    if (isOpen)
                        Open.Add(this);
                }
                if (isOpen && !IsLoaded)
                    RaiseLoaded();
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (child is FrameworkElement)
                    yield return (FrameworkElement)child;
            }
        }
    }
}
