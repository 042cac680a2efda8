/*
 * Holds three display strings for a list item and raises PropertyChanged when any of them changes,
 * so bound UI text updates on its own. Each setter stores and notifies only when the new value
 * differs from the stored one, so assigning the same string again raises no event. ToString joins
 * the first two lines for plain-text display.
 */
using System;
using System.ComponentModel;

namespace SystemView
{
    // Implement INotifyPropertyChanged to support use of NotifyPropertyChanged calls for binding updates
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string _lineOne;
        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                // Strings compare by value here, and null differs from empty, so setting "" over a
                // null line still notifies.
                if (value != _lineOne)
                {
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        private string _lineTwo;
        public string LineTwo
        {
            get
            {
                return _lineTwo;
            }
            set
            {
                if (value != _lineTwo)
                {
                    _lineTwo = value;
                    NotifyPropertyChanged("LineTwo");
                }
            }
        }

        private string _lineThree;
        public string LineThree
        {
            get
            {
                return _lineThree;
            }
            set
            {
                if (value != _lineThree)
                {
                    _lineThree = value;
                    NotifyPropertyChanged("LineThree");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String propertyName)
        {
            // The delegate is copied to a local so a handler removed between the null check and
            // the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            // Example: LineOne "CPU" and LineTwo "1 GHz" give "CPU: 1 GHz"; a null line
            // concatenates as empty text, so both null give ": ".
            return _lineOne + @": " + _lineTwo;
        }
    }
}
