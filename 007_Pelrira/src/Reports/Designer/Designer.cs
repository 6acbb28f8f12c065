using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// The layout (.prepd) writer every shape's ConvertToXml takes: the runtime's PmDataOutput on a
    /// UTF-8 file, plus what only the designer writes (raw text, a start tag closed for content,
    /// image data).
    /// </summary>
    class Designer : PmDataOutput, IDisposable
    {
        internal Designer(string path)
            : base(new StreamWriter(path, false, new UTF8Encoding(false)))
        {
        }

        /// <summary>
        /// Adds an attribute as given: the shapes write their values ready for the file (Field
        /// escapes its text itself; what the user types goes through WriteTextAttribute).
        /// </summary>
        internal new void WriteAttribute(PmXmlAttr attr, string value)
        {
            if (value == null) return;
            Writer.Write(" " + attr.Name + "=\"" + value + "\"");
        }

        /// <summary>
        /// Adds an attribute the user types (object names, text, codes), escaped for the file.
        /// </summary>
        internal void WriteTextAttribute(PmXmlAttr attr, string value)
        {
            base.WriteAttribute(attr, value);
        }

        /// <summary>
        /// Text as it is, e.g. "&gt;" to close a start tag before content.
        /// </summary>
        internal void Write(string text)
        {
            Writer.Write(text);
        }

        /// <summary>
        /// Closes the open start tag so that content or child elements follow.
        /// </summary>
        internal void WriteEndElementln()
        {
            Writer.Write(">\r\n");
        }

        /// <summary>
        /// Closes the open start tag as an empty element.
        /// </summary>
        internal void WriteEndElement()
        {
            WriteEndElement(null);
        }

        /// <summary>
        /// The image in the given format as Base64 text in lines of 76 characters (the readers drop
        /// the line breaks).
        /// </summary>
        internal void WriteImageData(Image image, ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                Writer.Write(Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.InsertLineBreaks));
                Writer.Write("\r\n");
            }
        }

        public void Dispose()
        {
            Writer.Dispose();
        }
    }
}
