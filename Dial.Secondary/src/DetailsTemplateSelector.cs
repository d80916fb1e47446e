using System;
using System.Windows.Controls;
using System.Windows;

namespace Dial.Secondary
{
    /// <summary>
    /// Picks ContentTemplate from the DetaisItem type each time Content changes, instead of using a
    /// DataTemplateSelector.
    /// </summary>
    public class DetailsTemplateSelector : ContentControl
    {
        /// <summary>
        /// Identifies the ImageTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageTemplateProperty = DependencyProperty.Register(
            "ImageTemplate", typeof(DataTemplate), typeof(DetailsTemplateSelector), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the DataTemplate used to display the Picture item.
        /// </summary>
        ///
        public DataTemplate ImageTemplate
        {
            get { return (DataTemplate)GetValue(ImageTemplateProperty); }
            set { SetValue(ImageTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the PhoneTemplateProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty PhoneTemplateProperty = DependencyProperty.Register(
            "PhoneTemplate", typeof(DataTemplate), typeof(DetailsTemplateSelector), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the DataTemplate used to display the Phone item.
        /// </summary>
        public DataTemplate PhoneTemplate
        {
            get { return (DataTemplate)GetValue(PhoneTemplateProperty); }
            set { SetValue(PhoneTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the EmailTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty EmailTemplateProperty = DependencyProperty.Register(
            "EmailTemplate", typeof(DataTemplate), typeof(DetailsTemplateSelector), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the DataTemplate used to display the Email item.
        /// </summary>
        public DataTemplate EmailTemplate
        {
            get { return (DataTemplate)GetValue(EmailTemplateProperty); }
            set { SetValue(EmailTemplateProperty, value); }
        }

        /// <summary>
        /// Null content, non-DetaisItem content and Address items leave the previous
        /// ContentTemplate in place, so a recycled container can keep a stale template.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (newContent != null)
            {
                DetaisItem item = newContent as DetaisItem;
                if (item != null)
                {
                    switch (item.Type)
                    {
                        case ItemType.Picture:
                            // A null ImageTemplate leaves the content with no template, so the
                            // item shows as its ToString text.
                            ContentTemplate = ImageTemplate;
                            break;
                        case ItemType.Phone:
                            ContentTemplate = PhoneTemplate;
                            break;
                        case ItemType.Email:
                            ContentTemplate = EmailTemplate;
                            break;
                    }
                }
            }
        }
    }
}
