using System;

namespace Dial.Secondary
{
    /// <summary>
    /// The Item type
    /// </summary>
    public enum ItemType
    {
        Picture,
        /// <summary>
        /// Phone items carry a CachedContactPhone in Data; Email items carry a string.
        /// </summary>
        Phone,
        Email,
        /// <summary>
        /// Address has no template in DetailsTemplateSelector, and Profile never creates Address
        /// items.
        /// </summary>
        Address
    }
    /// <summary>
    /// The view model for detail item
    /// </summary>
    public class DetaisItem
    {
        /// <summary>
        /// Gets or sets the type of the detail item.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ItemType Type { get; set; }
        /// <summary>
        /// Gets or sets the data in this detail item.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public object Data { get; set; }
    }
}
