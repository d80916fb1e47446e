// Stands in for the Windows Phone SDK, which can't run here: the controls that the pages and their
// XAML name. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
    }

    public class ContentControl : FrameworkElement
    {
        private object _content;

        public object Content
        {
            get { return _content; }
            set
            {
                var old = _content;
                _content = value;
                OnContentChanged(old, value);
            }
        }

        public DataTemplate ContentTemplate { get; set; }

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// The host's tap.
        /// </summary>
        public void RaiseClick()
        {
            Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// Setting ItemsSource only stores it; unlike Silverlight's ListBox, this stub builds no items
    /// from ItemTemplate.
    /// </summary>
    public class ListBox : FrameworkElement
    {
        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
    }

    public class Image : FrameworkElement
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        /// <summary>
        /// Nothing decodes or draws the picture here.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class ContextMenu
    {
        public List<object> Items { get; } = new List<object>();
    }

    public class MenuItem : Button
    {
        public object Header { get; set; }
    }

    public static class ContextMenuService
    {
        private static readonly DependencyProperty ContextMenuProperty = DependencyProperty.Register(
            "ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), new PropertyMetadata(null));

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        /// <summary>
        /// The host's look, for the menu that a long press opens.
        /// </summary>
        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            return (ContextMenu)element.GetValue(ContextMenuProperty);
        }
    }
}
