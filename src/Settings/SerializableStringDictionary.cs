/*
 * Stores string pairs in settings as XML, writing each entry as an Item element with a Name
 * attribute and text content, and reading that same shape back into the dictionary.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxsaRen.ExchangeRateImport.Settings
{
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [XmlRoot("Items")]
  public class SerializableStringDictionary : StringDictionary, IXmlSerializable
  {
    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      // Reads to the end of the input. An Item element with no name, or with no text node after
      // its start, is skipped, so an empty value is not loaded back.
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name == "Item")
          {
            string name = reader["Name"];
            if (!string.IsNullOrWhiteSpace(name) && reader.Read() && reader.NodeType == XmlNodeType.Text)
            {
              this[name] = reader.Value;
            }
          }
        }
      }
    }

    public void WriteXml(XmlWriter writer)
    {
      foreach (DictionaryEntry current in this)
      {
        writer.WriteStartElement("Item");
        writer.WriteAttributeString("Name", (string)current.Key);
        writer.WriteValue((string)current.Value);
        writer.WriteEndElement();
      }
    }
  }
}
