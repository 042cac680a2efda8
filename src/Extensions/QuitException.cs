/*
 * Defines an exception type with only a parameterless constructor, adding no message or data.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using System.Windows.Controls;

namespace SystemView.Extensions
{
    public class QuitException : Exception
    {
        public QuitException() : base() { }
    }
}
