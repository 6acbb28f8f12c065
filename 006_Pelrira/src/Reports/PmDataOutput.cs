using System.Globalization;
using System.IO;
using System.Text;

namespace Pelrira.Reports
{
    /// <summary>
    /// Writes the layout / print XML, one element per object (ConvertToXml of each object):
    /// WriteStartElement opens "&lt;Node", WriteAttribute adds name="value", and WriteEndElement
    /// closes the element: with null as an empty element ("/&gt;"), with a node as an end tag.
    /// The caller owns the TextWriter and writes any enclosing elements itself.
    /// Numbers are written in the current culture in round-trip form, which is what the readers
    /// (Convert.ToDouble / ToInt32 in the current culture) take back.
    /// The designer derives its layout writer from this class and uses Writer for its own output.
    /// </summary>
    internal class PmDataOutput
    {
        /// <summary>Where the text goes.</summary>
        protected readonly TextWriter Writer;

        internal PmDataOutput(TextWriter writer)
        {
            Writer = writer;
        }

        /// <summary>Opens an element; its attributes follow.</summary>
        internal void WriteStartElement(PmXmlNode node)
        {
            Writer.Write("<" + node.Name);
        }

        /// <summary>Adds an attribute to the open element; a null value writes nothing.</summary>
        internal void WriteAttribute(PmXmlAttr attr, string value)
        {
            if (value == null) return;
            Writer.Write(" " + attr.Name + "=\"" + Escape(value) + "\"");
        }

        internal void WriteAttribute(PmXmlAttr attr, float value)
        {
            WriteAttribute(attr, value.ToString("R", CultureInfo.CurrentCulture));
        }

        internal void WriteAttribute(PmXmlAttr attr, double value)
        {
            WriteAttribute(attr, value.ToString("R", CultureInfo.CurrentCulture));
        }

        internal void WriteAttribute(PmXmlAttr attr, int value)
        {
            WriteAttribute(attr, value.ToString(CultureInfo.CurrentCulture));
        }

        internal void WriteAttribute(PmXmlAttr attr, bool value)
        {
            WriteAttribute(attr, value ? "True" : "False");
        }

        /// <summary>
        /// Closes the element: null closes the open start tag as an empty element, a node writes
        /// its end tag (after the start tag has been closed and the content written).
        /// </summary>
        internal void WriteEndElement(PmXmlNode node)
        {
            Writer.Write(node == null ? " />\r\n" : "</" + node.Name + ">\r\n");
        }

        /// <summary>Escapes a value for a double-quoted XML attribute.</summary>
        internal static string Escape(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\r': sb.Append("&#xD;"); break;
                    case '\n': sb.Append("&#xA;"); break;
                    case '\t': sb.Append("&#x9;"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
