using System;
using System.Collections.Generic;
using System.IO;

namespace telrara.Buses
{
    /// <summary>
    /// Класс управления временными файлами
    /// </summary>
    public static class TempFilesBus
    {
        /// <summary>
        /// Путь для временных файлов ПК "ОПМ"
        /// </summary>
        private static readonly string tempPath = Path.GetTempPath();
        /// <summary>
        /// Временные файлы
        /// </summary>
        private static readonly List<string> tmpNames = new List<string>();

        /// <summary>
        /// Получить имя временного файла
        /// </summary>
        /// <returns></returns>
        public static string GetTempFileName()
        {
            // Path.GetTempFileName creates an empty file on disk, so its name is recorded for
            // deletion on cleanup.
            string tmpName = Path.GetTempFileName();
            tmpNames.Add(tmpName);
            return tmpName;
        }

        /// <summary>
        /// Получить имя временного файла
        /// </summary>
        /// <param name="filename">Имя временного файла</param>
        /// <returns></returns>
        public static string GetTempFileName(string filename)
        {
            // Plain concatenation works because GetTempPath ends with a separator. No file is
            // created here, and asking twice for one name lists it twice.
            string tmpName = tempPath + filename;
            tmpNames.Add(tmpName);
            return tmpName;
        }

        /// <summary>
        /// Очистка временных файлов ПК "ОПМ"
        /// </summary>
        public static void DeleteTempFiles()
        {
            // The list is never cleared, so each call retries every name ever issued.
            foreach (string s in tmpNames)
            {
                // A failure on one file is ignored so the remaining files are still tried.
                try
                {
                    if (File.Exists(s))
                    {
                        File.Delete(s);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
