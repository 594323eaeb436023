/*
 * Holds two root designers, one for property page controls and one for card controls, that hide
 * the Text and Location properties. It also holds event arguments that carry a data item and let a
 * handler supply that item's display text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms.Design;
using CalleFen.Platform.WinForms.Design.Serialization;

using NativeMethods = CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.WinForms.Design
{
    internal sealed class NavPropertyPageControlDesigner : DocumentDesigner
    {
        private static readonly string[] HiddenProps = { "Text", "Location" };
        
        /// <summary>
        /// Base filtering runs first and the hidden names are removed afterwards. Removing a key
        /// that IDictionary does not contain leaves the dictionary unchanged without throwing.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            foreach (string s in HiddenProps)
            {
                properties.Remove(s);
            }
        }
    }

    internal sealed class CardControlDesigner : DocumentDesigner
    {
        private static readonly string[] HiddenProps = { "Text", "Location" };
        
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            foreach (string s in HiddenProps)
            {
                properties.Remove(s);
            }
        }
    }
}

namespace CalleFen.Platform.WinForms.DataSource
{
    public sealed class DataItemFormattingEventArgs : EventArgs
    {
        private object dataItem;

        public DataItemFormattingEventArgs(object dataItem)
        {
            // A null item throws the exception built by Error.ArgumentNull, so handlers can rely
            // on DataItem being non-null.
            if (dataItem == null)
                throw Error.ArgumentNull("dataItem");
            this.dataItem = dataItem;
        }

        public object DataItem
        {
            get { return dataItem; }
        }

        /// <summary>
        /// Starts as null; a handler sets it to supply the item's text.
        /// </summary>
        public string Text
        {
            get;
            set;
        }
    }

}
