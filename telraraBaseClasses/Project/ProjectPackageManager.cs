using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Packaging;
using System.IO;

namespace telrara.Project
{
    /// <summary>
    /// Класс управления пакетом проекта, который состоит из ресурсов и файлов objects.xml, data.csv и manifest.txt
    /// Имена частей в пакете задаются путями через /, например /objects.xml, в файловой системе
    /// так делать нельзя, там только через \\
    /// Возможные проблемы - подключение нескольких файлов в одном namespace (подключение одного не перезаписывает, а рушит)
    /// </summary>
    public class ProjectPackageManager
    {
        /// <summary>
        /// Сохраняет поток данных в указанный part файла проекта
        /// </summary>
        /// <param name="packageFileName">полный путь к файлу проекта</param>
        /// <param name="partName">part name должен быть равен полному пути к сохраняемому файлу</param>
        /// <param name="dataStream">поток с данными</param>
        public void saveToNewPackage(string packageFileName, string partName, Stream dataStream)
        {
            // A null stream returns before the package is opened, so no file is created or
            // truncated.
            if (dataStream == null)
                return;

            // Rewinds so the whole stream is copied even if the caller has just written to it. The
            // stream must therefore be seekable.
            dataStream.Position = 0;

            // FileMode.Create truncates an existing package, so afterwards this part is the only
            // one in the file.
            using (ZipPackage package                   /** пакет закрывается по выходу из using*/
                = (ZipPackage)Package.Open(packageFileName, FileMode.Create, FileAccess.ReadWrite))
            {
                // The part name must be an absolute part path such as "/objects.xml", or creating
                // the part fails. The content type is left empty.
                Uri partUri                             /** создаём путь к файлу*/
                    = new Uri(partName, UriKind.Relative);
                Stream fileStream                       /** создаём файл*/
                    = package.CreatePart(partUri, "", CompressionOption.Normal).GetStream();
                dataStream.CopyTo(fileStream);          /** записываем данные в файл*/
            }
        }


        /// <summary>
        /// Unlike saveToNewPackage, this keeps all other parts and creates the package only when
        /// the file is missing.
        /// </summary>
        public void saveToPackageReplaceExisting(string packageFileName, string partName, Stream dataStream)
        {
            if (dataStream == null)
                return;

            dataStream.Position = 0;

            FileMode fm = FileMode.Open;

            if (!File.Exists(packageFileName))
                fm = FileMode.Create;

            using (ZipPackage package                   /** пакет закрывается по выходу из using*/
                = (ZipPackage)Package.Open(packageFileName, fm, FileAccess.ReadWrite))
            {
                Uri partUri                             /** создаём путь к файлу*/
                    = new Uri(partName, UriKind.Relative);

                // CreatePart throws if the part already exists, so the old part is deleted first.
                if (package.PartExists(partUri))        /** удаляем файл, если он уже есть*/
                    package.DeletePart(partUri);

                Stream fileStream                       /** создаём файл*/
                    = package.CreatePart(partUri, "", CompressionOption.Normal).GetStream();
                dataStream.CopyTo(fileStream);          /** записываем данные в файл*/
            }
        }

        /// <summary>
        /// Copies each part named by Key to the name in Value, within the same package. Pairs with
        /// a blank name or a missing source are skipped, and an existing target is replaced.
        /// </summary>
        public void dublicateParts( string packageFileName, List<KeyValuePair<string,string>> parts)
        {
            if (parts == null)
                return;

            if (parts.Count == 0)
                return;

            if (!File.Exists(packageFileName))
                return;

            using (var package = (ZipPackage)Package.Open(packageFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                for (int i = 0; i < parts.Count; i++)
                {
                    string oldPartName = parts[i].Key;
                    string newPartName = parts[i].Value;

                    if (string.IsNullOrWhiteSpace(oldPartName))
                        continue;

                    if (string.IsNullOrWhiteSpace(newPartName))
                        continue;

                    Uri oldPartUri = new Uri(oldPartName, UriKind.Relative);
                    Uri newPartUri = new Uri(newPartName, UriKind.Relative);

                    // Проверяем, существует ли источник
                    if (!package.PartExists(oldPartUri))
                        continue;

                    // Удаляем целевую часть, если существует
                    if (package.PartExists(newPartUri))
                    {
                        package.DeletePart(newPartUri);
                    }

                    // Получаем исходную часть
                    var sourcePart = package.GetPart(oldPartUri);

                    var sourceStream=sourcePart.GetStream();
                    if (sourceStream == null)
                        continue;

                    // Создаём новую часть
                    var targetStream = package.CreatePart(newPartUri, "", CompressionOption.Normal).GetStream();
                    if (targetStream == null)
                        continue;

                    sourceStream.CopyTo(targetStream);
                }
            }
        }

        /// <summary>
        /// Сохраняет файлы, указанные в fileNames под путями partNames
        /// </summary>
        /// <param name="packageFileName"></param>
        /// <param name="partNames"></param>
        /// <param name="fileNames"></param>
        /// <param name="onProgress"></param>
        public void saveToPackageReplaceExisting(
            string packageFileName,
            string[] partNames, 
            string[] fileNames,
            Action<int> onProgress = null)
        {
            // A null or empty partNames returns before the package is opened, so no file is
            // created.
            if (partNames == null || partNames.Length == 0)
                return;

            if (fileNames == null)
                return;

            FileMode fm = FileMode.Open;

            if (!File.Exists(packageFileName))
                fm = FileMode.Create;

            using (ZipPackage package                   /** пакет закрывается по выходу из using*/
                = (ZipPackage)Package.Open(packageFileName, fm, FileAccess.ReadWrite))
            {
                // Parts and files are paired by index. Entries beyond the shorter array are
                // ignored.
                for(int i = 0; i < partNames.Length && i < fileNames.Length; ++i)
                {
                    string partName = partNames[i];
                    string fileName = fileNames[i];

                    if (string.IsNullOrWhiteSpace(partName))
                        continue;

                    // A missing source file is skipped, and any existing part with that name is
                    // kept unchanged.
                    if (!File.Exists(fileName))
                        continue;

                    Uri partUri                             /** создаём путь к файлу*/
                    = new Uri(partName, UriKind.Relative);

                    if (package.PartExists(partUri))        /** удаляем файл, если он уже есть*/
                        package.DeletePart(partUri);

                    Stream fileStream                       /** создаём файл*/
                        = package.CreatePart(partUri, "", CompressionOption.Normal).GetStream();

                    using (FileStream sourceFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        sourceFileStream.CopyTo(fileStream);
                    }

                    // Progress is computed before the current item is counted. With 4 parts it
                    // reports 0, 25, 50 and 75, and never 100.
                    if (onProgress != null)
                        onProgress((int)(((double)i / (double)partNames.Length) * 100));
                }
            }
        }

        /// <summary>
        /// читает файл из пути/имени файла проекта
        /// </summary>
        /// <param name="packageFileName">полный путь к файлу проекта</param>
        /// <param name="partName">part name должен быть равен полному пути к сохраняемому файлу</param>
        /// <param name="dataStream">поток с данными</param>
        public void readDataFromPackage(string packageFileName, string partName, Stream dataStream)
        {
            // Returns without touching dataStream if the package, the part name or the target is
            // missing.
            if (!File.Exists(packageFileName))
                return;

            if (string.IsNullOrWhiteSpace(partName))
                return;

            if (dataStream == null)
                return;

            // Data is written from position 0 and the stream is left positioned after it. Rewind
            // it before reading.
            dataStream.Position = 0;

            using (var package
                = (ZipPackage)Package.Open(packageFileName, FileMode.Open, FileAccess.Read))
            {
                var partUri                             /** создаём путь к файлу*/
                    = new Uri(partName, UriKind.Relative);

                if (package.PartExists(partUri))        /** если файл существует*/
                package
                    .GetPart(partUri).GetStream()       /** берём файл*/
                    .CopyTo(dataStream);                /** читаем данные в поток для дальнейшей передачи*/
            }
        }

        /// <summary>
        /// Deletes every part whose URI text is not listed in partNames. The names must match
        /// exactly, including the leading "/". An empty list deletes all parts, while null deletes
        /// none.
        /// </summary>
        public void removeNonUsingParts(string packageFileName, IEnumerable<string> partNames)
        {
            if (!File.Exists(packageFileName))
                return;

            if (partNames == null)
                return;

            // Deletions are collected first so the part collection is not modified while GetParts
            // is being enumerated.
            List<Uri> partsToRemove = new List<Uri>();

            using (var package = (ZipPackage)Package.Open(packageFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                var parts = package.GetParts();

                foreach (var p in parts)
                {
                    Uri uri = p.Uri;
                    string partName = uri.ToString();

                    // A linear search over partNames runs for every part, and a lazy sequence is
                    // re-enumerated each time.
                    if ( !partNames.Contains( partName ) )
                        partsToRemove.Add(uri);
                }

                foreach (var p in partsToRemove)
                {
                    package.DeletePart(p);
                }
            }

        }

        /// <summary>
        /// Part names here are given without the leading "/", which is added below. Only the
        /// file-name portion of each fileNames entry is used.
        /// </summary>
        public void extractParts(
            string packageFileName,
            string extractPath,
            string[] partNames, 
            string[] fileNames)
        {
            if (!File.Exists(packageFileName))
                return;

            if (partNames == null)
                return;

            using (var package = (ZipPackage)Package.Open(packageFileName, FileMode.Open, FileAccess.Read))
            {
                for (int i = 0; i < partNames.Length && i < fileNames.Length; ++i)
                {
                    string partName = partNames[i];
                    string fileName = fileNames[i];

                    if (string.IsNullOrWhiteSpace(partName))
                        continue;

                    if (string.IsNullOrWhiteSpace(fileName))
                        continue;

                    Uri uri = new Uri("/" + partName, UriKind.Relative);

                    // For example, extractPath "C:\tmp" and fileName "a\b.png" give
                    // "C:\tmp\b.png". An existing file is overwritten.
                    string fileToExtract = extractPath + @"\" + Path.GetFileName(fileName);

                    if (package.PartExists(uri))
                    {
                        using (FileStream stream = new FileStream(fileToExtract, FileMode.Create))
                        {
                            package.GetPart(uri).GetStream().CopyTo(stream);
                        }
                    }
                }
            }
        }

    }
}
