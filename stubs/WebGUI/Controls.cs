// Stand-in for Gizmox Visual WebGUI (Gizmox.WebGUI.Forms): controls with children, tag, text, font
// and data bindings, as far as BRISANEX.Base reads and sets them.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace Gizmox.WebGUI.Forms
{
    /// <summary>
    /// Controls here only hold children, tag, text, font and bindings.
    /// ControlBindingsCollection.Add ignores dataSource and dataMember, unlike Visual WebGUI, whose
    /// Binding ties the property to that member of the source.
    /// </summary>
    public class Control
    {
        public Control()
        {
            Controls = new ControlCollection();
            DataBindings = new ControlBindingsCollection();
            Font = new Font(FontFamily.GenericSansSerif, 8.25f);
        }

        public ControlCollection Controls { get; private set; }
        public ControlBindingsCollection DataBindings { get; private set; }
        public object Tag { get; set; }
        public virtual string Text { get; set; }
        public Font Font { get; set; }
    }

    public class TextBox : Control { }

    public class Label : Control { }

    public class ControlCollection : Collection<Control> { }

    public class Binding
    {
        public Binding(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
        public IFormatProvider FormatInfo { get; set; }
        public string FormatString { get; set; }
    }

    public class ControlBindingsCollection : Collection<Binding>
    {
        public Binding this[string propertyName]
        {
            get { return this.FirstOrDefault(b => string.Equals(b.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)); }
        }

        public Binding Add(string propertyName, object dataSource, string dataMember)
        {
            var binding = new Binding(propertyName);
            Add(binding);
            return binding;
        }
    }
}
