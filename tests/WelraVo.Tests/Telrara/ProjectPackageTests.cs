/*
 * Round-trips project package parts through a temporary file: creating a new package, adding or
 * replacing parts, and reading a part back into a stream. The CSV data serializer is checked both
 * through the package and on its own, including which malformed lines it drops. Each test instance
 * gets its own random file name and deletes that file in Dispose, so tests do not share packages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using telrara.Data;
using telrara.Project;
using Xunit;

namespace WelraVo.Tests.Telrara
{
    /// <summary>
    /// Пакет проекта: то, что пишет сохранение и читает открытие (objects.xml, data.csv, manifest.txt)
    /// </summary>
    public class ProjectPackageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets a fresh random
        /// path.
        /// </summary>
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".welravo");

        public void Dispose()
        {
            if (File.Exists(_fileName))
                File.Delete(_fileName);
        }

        /// <summary>
        /// Encoded as UTF-8 to match the decoding in Read.
        /// </summary>
        private static MemoryStream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        private string Read(string partName)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The part is copied into the stream; the last two tests expect nothing to be
                // written when the part or the whole package is absent.
                new ProjectPackageManager().readDataFromPackage(_fileName, partName, stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void SavedPartsAreReadBackAndReplaced()
        {
            ProjectPackageManager manager = new ProjectPackageManager();
            // saveToNewPackage creates the file; the later calls add parts to it or replace them.
            manager.saveToNewPackage(_fileName, "/objects.xml", Text("<Objects/>"));
            manager.saveToPackageReplaceExisting(_fileName, "/manifest.txt", Text("ProgramVersion = 1.00"));
            // Replacing /objects.xml must leave /manifest.txt intact, as the asserts below check.
            manager.saveToPackageReplaceExisting(_fileName, "/objects.xml", Text("<Objects><Object id=\"1\"/></Objects>"));

            Assert.Equal("<Objects><Object id=\"1\"/></Objects>", Read("/objects.xml"));
            Assert.Equal("ProgramVersion = 1.00", Read("/manifest.txt"));
            // A part that was never saved reads back as an empty string rather than throwing.
            Assert.Equal(string.Empty, Read("/data.csv"));
        }

        [Fact]
        public void DataRecordsSurviveTheCsvPart()
        {
            var data = new Dictionary<string, List<IDataRecord>>
            {
                ["section1"] = new List<IDataRecord>
                {
                    new CDataRecord { SourceID = "src", Tag = "T1", ParameterName = "Height", RelativeTime = 1.5, Value = 30.25 },
                    new CDataRecord { SourceID = "src", Tag = "T2", ParameterName = "Radius", RelativeTime = 2, Value = -0.125 },
                },
            };
            using (MemoryStream stream = new MemoryStream())
            {
                new CSVDataSerializer().serialize(data, stream);
                new ProjectPackageManager().saveToNewPackage(_fileName, "/data.csv", stream);
            }

            var loaded = new Dictionary<string, List<IDataRecord>>();
            using (MemoryStream stream = new MemoryStream())
            {
                new ProjectPackageManager().readDataFromPackage(_fileName, "/data.csv", stream);
                // Rewound so that deserialize reads the copied bytes from the start.
                stream.Position = 0;
                new CSVDataSerializer().deserialize(loaded, stream);
            }

            // Records keep their section key and their order: index 0 is T1 and index 1 is T2.
            List<IDataRecord> records = loaded["section1"];
            Assert.Equal(2, records.Count);
            Assert.Equal("T2", records[1].Tag);
            Assert.Equal("Radius", records[1].ParameterName);
            Assert.Equal(-0.125, records[1].Value);
            Assert.Equal(1.5, records[0].RelativeTime);
        }

        [Fact]
        public void MalformedCsvLinesAreSkipped()
        {
            var loaded = new Dictionary<string, List<IDataRecord>>();
            // Fields are separated by semicolons: source, tag, time, name, value. Only the T1 line
            // survives: T2 has an empty time, "short;line" has too few fields, and T3 has a
            // non-numeric value. Time "1,5" and value "2.5" both parse, so both decimal separators
            // are accepted.
            new CSVDataSerializer().deserialize(loaded, Text("Section: s\nsrc;T1;1,5;Height;2.5;\nsrc;T2;;Width;1;\nshort;line\nsrc;T3;2;Depth;abc;\n"));

            IDataRecord record = Assert.Single(loaded["s"]);
            Assert.Equal("T1", record.Tag);
            Assert.Equal(1.5, record.RelativeTime);
            Assert.Equal(2.5, record.Value);
        }

        [Fact]
        public void ReadingFromAMissingPackageLeavesTheStreamEmpty()
        {
            // No file has been written in this test, so the read targets a missing package.
            Assert.Equal(string.Empty, Read("/objects.xml"));
        }
    }
}
