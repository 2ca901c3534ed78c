/*
 * Writes a table of named sections of data records as an XML document and reads it back into such
 * a table. The root Data holds one Section element per key, carrying the key in its name
 * attribute. Each record becomes a DataRecord with sourceId and tag attributes and a RelativeTime
 * element. It also gets a Quantity element whose name attribute is the parameter name and whose
 * text is the value. The whole document is built or loaded in memory, and the overloads taking a
 * callback report no progress.
 */
using telrara.Common;
using telrara.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace telrara.Project
{
    /// <summary>
    /// Сериализатор данных в виде xml тегов
    /// </summary>
    public class XMLDataSerializer : DataSerializer
    {
        #region Serialize

        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {
            // The callback is dropped; no progress is reported for XML.
            serialize(data, stream);
        }

        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            if (data == null)
                return;

            if (stream == null)
                return;

            XDocument doc = new XDocument();

            XElement dataElement = new XElement("Data");
            doc.Add(dataElement);

            foreach( var sectionKVP in data )
            {
                XElement sectionElement = new XElement("Section");
                dataElement.Add(sectionElement);

                XAttribute sectionAttribute = new XAttribute("name", sectionKVP.Key);
                sectionElement.Add(sectionAttribute);

                List<IDataRecord> section = sectionKVP.Value;
                // A null section is written as an empty Section element.
                for (int i = 0; section != null && i < section.Count; ++i)
                {
                    XElement recordElement = serializeDataRecord(section[i]);
                    sectionElement.Add(recordElement);
                }
            }

            // The document reaches the stream in one write, only after every section has been
            // built.
            doc.Save(stream);
        }

        /// <summary>
        /// Сериализует запись данных
        /// </summary>
        /// <param name="record">Запись для сериализации</param>
        /// <returns></returns>
        private XElement serializeDataRecord(IDataRecord record)
        {
            XElement recordElement = new XElement( "DataRecord" );

            XAttribute sourceIDAttribute = new XAttribute("sourceId", record.SourceID);
            recordElement.Add(sourceIDAttribute);

            XAttribute tagAttribute = new XAttribute("tag", record.Tag);
            recordElement.Add(tagAttribute);

            // Numbers are written with ToString and read back through TryStrToDouble.
            XElement relTimeElement = new XElement("RelativeTime", record.RelativeTime.ToString() );
            recordElement.Add(relTimeElement);

            string strValue = record.Value.ToString();

            XElement quantityElement = new XElement("Quantity", strValue );

            XAttribute quantityAttribute = new XAttribute("name", record.ParameterName);
            quantityElement.Add(quantityAttribute);

            recordElement.Add(quantityElement);

            return recordElement;
        }
        #endregion

        #region DeSerialize
        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {
            deserialize(data, stream);
        }

        /// <summary>
        /// Десериализует данные и записывает в набор
        /// </summary>
        /// <param name="data">Набор данных</param>
        /// <param name="stream">Поток, откуда читать</param>
        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            if (data == null)
                return;

            if (stream == null)
                return;

            // The whole stream is loaded at once; malformed XML makes XDocument.Load throw, and
            // nothing here catches it.
            XDocument doc = XDocument.Load(stream);
            var dataElement = doc.Element("Data");

            if( dataElement == null )
                return;

            var sectionElements = dataElement.Elements("Section");

            if (sectionElements == null)
                return;

            foreach( var sectionElement in sectionElements )
            {
                var sectionAttribute = sectionElement.Attribute("name");
                if( sectionAttribute != null )
                {
                    string sectionName = sectionAttribute.Value;

                    // Sections with a blank name or a name already in data are skipped, so
                    // existing lists are kept, not merged.
                    if (string.IsNullOrWhiteSpace(sectionName))
                        continue;

                    if (data.ContainsKey(sectionName))
                        continue;

                    List<IDataRecord> records = new List<IDataRecord>();

                    var recordElements = sectionElement.Elements("DataRecord");

                    foreach( var recordElement in recordElements )
                    {
                        IDataRecord record = deserializeRecord(recordElement);
                        // Records that fail to parse are dropped, and the rest of the section is
                        // still read.
                        if (record != null)
                            records.Add(record);
                    }

                    // The section is added even when none of its records were valid.
                    data.Add(sectionName, records);
                }
            }
        }

        /// <summary>
        /// Десериализует запись данных
        /// </summary>
        /// <param name="recordElement">Xml тег данных</param>
        /// <returns>Запись данных или null, в случае неудачи</returns>
        private IDataRecord deserializeRecord(XElement recordElement)
        {
            IDataRecord record = new CDataRecord();

            // sourceId and a parseable RelativeTime are required; tag is optional.
            var sourceIDAttribute = recordElement.Attribute("sourceId");
            if (sourceIDAttribute == null)
                return null;
            record.SourceID = sourceIDAttribute.Value;

            var tagAttribute = recordElement.Attribute("tag");
            if (tagAttribute != null)
                record.Tag = tagAttribute.Value;

            var relativeTimeElement = recordElement.Element("RelativeTime");
            if (relativeTimeElement == null)
                return null;
            double relativeTime;
            if (!CCommonFunctions.TryStrToDouble(relativeTimeElement.Value, out relativeTime))
                return null;
            record.RelativeTime = relativeTime;

            var quantityElements = recordElement.Elements("Quantity");
            if (quantityElements == null)
                return null;

            // Each named Quantity overwrites the parameter name and value, so with several the
            // last one wins. An unparseable value rejects the whole record. With no named
            // Quantity, the record keeps the parameter name and value it was created with.
            foreach( var quantityElement in quantityElements )
            {
                var quantityAttribute = quantityElement.Attribute("name");
                if( quantityAttribute != null )
                {
                    record.ParameterName = quantityAttribute.Value;

                    double value;
                    if (!CCommonFunctions.TryStrToDouble (quantityElement.Value, out value))
                        return null;
                    record.Value = value;
                }
            }

            return record;
        }
        #endregion
    }
}
