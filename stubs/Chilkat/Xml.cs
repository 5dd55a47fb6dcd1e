// Stand-in for Chilkat.Xml, the XML class of the Chilkat library, which no package registry
// here serves. It holds only the members that this project calls, and does the XML work on
// System.Xml: an Xml object is one element node of a loaded document.
using System.Xml;

namespace Chilkat
{
    /// <summary>
    /// One element of an XML document; after LoadXml, the document's root element.
    /// </summary>
    public class Xml
    {
        private XmlElement m_element;

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="Xml"/> class.
        /// </summary>
        public Xml()
        {
        }

        private Xml(XmlElement element)
        {
            m_element = element;
        }

        /// <summary>
        /// Loads a document from text; this object becomes its root element.
        /// </summary>
        /// <param name="xmlData">The XML text</param>
        /// <returns>True when the text was loaded, false when it is not well-formed XML</returns>
        public bool LoadXml(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xmlData);
            }
            catch (XmlException)
            {
                return false;
            }
            m_element = doc.DocumentElement;
            return true;
        }

        /// <summary>
        /// Gets the text content of this element.
        /// </summary>
        public string Content
        {
            get { return m_element.InnerText; }
        }

        /// <summary>
        /// Returns the first child element with the given tag, or null when there is none.
        /// </summary>
        public Xml GetChildWithTag(string tag)
        {
            foreach (XmlNode node in m_element.ChildNodes)
            {
                if (node is XmlElement && node.Name == tag)
                {
                    return new Xml((XmlElement)node);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the content of the first child element with the given tag, or null when there
        /// is none.
        /// </summary>
        public string GetChildContent(string tag)
        {
            Xml child = GetChildWithTag(tag);
            return (child == null) ? null : child.Content;
        }

        /// <summary>
        /// Returns the child element at the given index (counting child elements only), or null
        /// when there is none.
        /// </summary>
        public Xml GetChild(int index)
        {
            foreach (XmlNode node in m_element.ChildNodes)
            {
                if (node is XmlElement && index-- == 0)
                {
                    return new Xml((XmlElement)node);
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the child elements with the given tag.
        /// </summary>
        public int NumChildrenHavingTag(string tag)
        {
            int count = 0;
            foreach (XmlNode node in m_element.ChildNodes)
            {
                if (node is XmlElement && node.Name == tag)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the next element beside this one, or null when this is the last.
        /// </summary>
        public Xml NextSibling()
        {
            for (XmlNode node = m_element.NextSibling; node != null; node = node.NextSibling)
            {
                if (node is XmlElement)
                {
                    return new Xml((XmlElement)node);
                }
            }
            return null;
        }
    }
}
