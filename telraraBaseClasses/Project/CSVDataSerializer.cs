/*
 * Writes a table of named sections of data records as semicolon-separated text and reads it back.
 * Each section starts with a line made of the prefix Section and a colon plus its name. One line
 * per record follows, giving SourceID, Tag, RelativeTime, ParameterName and Value, each ended by a
 * semicolon. Both directions report whole-percent progress through an optional callback, calling
 * it only when the percent changes.
 */
using telrara.Common;
using telrara.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace telrara.Project
{
    /// <summary>
    /// Сериализует данные в Csv
    /// </summary>
    public class CSVDataSerializer : DataSerializer
    {
        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            serialize(data, stream, null);
        }

        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {
            if (data == null)
                return;

            if (stream == null)
                return;

            StreamWriter writer = new StreamWriter(stream);

            // общее количество записей
            int totalRecords = 0;
            // Records are counted up front so progress can be given as a share of the total; null
            // sections count as zero and are written as a header with no records.
            foreach (var sectionKVP in data)
            {
                List<IDataRecord> section = sectionKVP.Value;
                if (section != null)
                    totalRecords += section.Count;
            }

            int currentRecord = 0; // для отслеживания прогресса
            int lastProgress = 0;  // последний отправленный прогресс

            // Перебираем все разделы
            foreach( var sectionKVP in data )
            {
                writer.WriteLine( "Section: " + sectionKVP.Key );

                List<IDataRecord> section = sectionKVP.Value;
                for( int i = 0; section != null && i < section.Count; ++i )
                {
                    serializeDataRecord( writer, section[i]);

                    currentRecord++;
                    // Progress is the integer percent of records written; with 200 records the
                    // third gives 1.5, truncated to 1, and the callback fires only when this value
                    // changes.
                    int progress = (int)(((float)currentRecord / (float)totalRecords) * 100);

                    // отсылаем прогресс
                    if (progressCallback != null && progress != lastProgress)
                    {
                        progressCallback(progress);
                        lastProgress = progress;
                    }

                    // Flushes on the first record of a section and every 10000 records after it,
                    // and again after each section; the writer is only flushed, never disposed.
                    if (i % 10000 == 0)
                        writer.Flush();
                }

                writer.Flush();
            }
        }

        /// <summary>
        /// Сериализует запись данных
        /// </summary>
        /// <param name="writer">Поток для записи</param>
        /// <param name="record">Запись для сериализации</param>
        private void serializeDataRecord(StreamWriter writer, IDataRecord record )
        {
            StringBuilder sb = new StringBuilder();

            // формат записи - SourceID;Tag;RelativeTime;ParameterName;Value;

            sb.Append(record.SourceID + ";");
            sb.Append(record.Tag + ";");
            // RelativeTime and Value are written with ToString, so their text follows the current
            // culture's number format.
            sb.Append( record.RelativeTime.ToString() + ";" );
            sb.Append(record.ParameterName + ";" );

            string strValue = record.Value.ToString();

            // The trailing semicolon makes each record line split into six parts when read back.
            sb.Append(strValue + ";");
            writer.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Десериализует данные и записывает в набор
        /// </summary>
        /// <param name="data">Набор данных</param>
        /// <param name="stream">Поток, откуда читать</param>
        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            deserialize(data, stream, null);
        }

        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {
            if (data == null)
                return;

            if (stream == null)
                return;

            StreamReader reader = new StreamReader(stream);

            // текущий раздел
            string currentSectionName = "";
            List<IDataRecord> currentSection = null;

            // последний отправленный прогресс
            int lastProgress = 0;

            // Пока не конец потока
            while (!reader.EndOfStream )
            {
                string line = reader.ReadLine(); // считываем строку

                // Blank lines are skipped and other lines trimmed, so indentation and trailing
                // spaces do not matter.
                if (string.IsNullOrWhiteSpace(line))
                    continue;

                // обрезаем пробелы
                line = line.Trim();

                // Раздел
                if (line.StartsWith("Section: "))
                {
                    // The text after the 9-character prefix is the section name; a blank name
                    // keeps the current section, so the following records go to the previous one.
                    currentSectionName = line.Substring(9);

                    if ( string.IsNullOrWhiteSpace( currentSectionName ) )
                        continue;

                    // Records go into this new list, which is stored only if data has no section
                    // of that name yet; for a name already present, the records read afterwards
                    // are not added to data.
                    currentSection = new List<IDataRecord>();

                    if (!data.ContainsKey(currentSectionName))
                        data.Add(currentSectionName, currentSection);

                    continue;
                }

                // Запись
                string[] lineParts = line.Split(';');

                // A record needs at least five fields; the line src;T;0.5;Temp;21.3; splits into
                // six, the last one empty.
                if (lineParts.Length < 5)
                    continue;

                int iPart = 0;
                string sourceID = lineParts[iPart++];
                string tag = lineParts[iPart++];

                double time;
                // A time or value that TryStrToDouble cannot parse drops the whole line.
                if (!CCommonFunctions.TryStrToDouble(lineParts[iPart++], out time))
                    continue;

                string quantity = lineParts[iPart++];

                double value;
                if (!CCommonFunctions.TryStrToDouble(lineParts[iPart++], out value))
                    continue;

                IDataRecord record = new CDataRecord();
                record.SourceID = sourceID;
                record.Tag = tag;
                record.RelativeTime = time;
                record.ParameterName = quantity;
                record.Value = value;

                // Если нет секции - запись не добавляется
                if (currentSection != null)
                    currentSection.Add(record);

                // Progress follows the stream position, which the reader advances in buffered
                // blocks, so the percent moves in steps; a zero-length stream reports 0.
                long currentPos = stream.Position;
                long fileLen = stream.Length;

                int progress = 0;

                if (fileLen > 0)
                    progress = (int)(((float)currentPos / (float)fileLen) * 100);

                if ( progressCallback != null && lastProgress != progress )
                {
                    progressCallback(progress);
                    lastProgress = progress;
                }
            }
        }
    }
}
