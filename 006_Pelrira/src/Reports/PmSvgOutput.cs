using System.IO;

namespace Pelrira.Reports
{
    /// <summary>
    /// Element names of the SVG that the *Svg barcode writers produce.
    /// </summary>
    internal class PmSvgNode
    {
        private readonly string name_;

        internal string Name
        {
            get { return name_; }
        }

        private PmSvgNode(string name)
        {
            name_ = name;
        }

        internal static readonly PmSvgNode Line = new PmSvgNode("line");
        internal static readonly PmSvgNode Text = new PmSvgNode("text");
    }

    /// <summary>
    /// Writes SVG elements as text, in the order the *Svg barcode writers call it:
    /// WriteStartElement opens "&lt;node", WriteAttribute adds name="value", Write adds raw text
    /// (the writers close a start tag with "&gt;" themselves before writing a text's content),
    /// WriteEndElement closes: null as an empty element, a node with its end tag.
    /// The caller owns the TextWriter and writes the enclosing &lt;svg&gt; element itself.
    /// </summary>
    internal class PmSvgOutput
    {
        private readonly TextWriter writer_;

        internal PmSvgOutput(TextWriter writer)
        {
            writer_ = writer;
        }

        internal void WriteStartElement(PmSvgNode node)
        {
            writer_.Write("<" + node.Name);
        }

        /// <summary>Adds an attribute to the open element; a null value writes nothing.</summary>
        internal void WriteAttribute(Pelrira.BarCode.PmSvgAttr attr, string value)
        {
            if (value == null) return;
            writer_.Write(" " + attr.Name + "=\"" + PmDataOutput.Escape(value) + "\"");
        }

        /// <summary>
        /// Writes character data: '&amp;' and '&lt;' are escaped, so "&gt;" closes an open start tag
        /// and any other text becomes the content of the open element.
        /// </summary>
        internal void Write(string text)
        {
            writer_.Write(text.Replace("&", "&amp;").Replace("<", "&lt;"));
        }

        internal void WriteEndElement(PmSvgNode node = null)
        {
            writer_.Write(node == null ? " />\n" : "</" + node.Name + ">\n");
        }
    }
}
