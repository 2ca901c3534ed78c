using System.Collections.Generic;
using System.Linq;

namespace telrara.Data
{
    /// <summary>
    /// Хранилище записей данных тренда, разбитых по разделам (ключ - идентификатор раздела)
    /// </summary>
    public class CDataCollector
    {
        /// <summary>
        /// Section ids are never null here: null is stored and looked up as the empty string. Lists
        /// given out are new copies, so callers never touch these lists outside the lock.
        /// </summary>
        private readonly Dictionary<string, List<IDataRecord>> _data = new Dictionary<string, List<IDataRecord>>();
        private readonly object _lock = new object();

        /// <summary>
        /// Добавить запись в раздел
        /// </summary>
        public void addData(string sectionId, IDataRecord record)
        {
            if (record == null)
                return;

            lock (_lock)
            {
                // getSection creates the section on the first write.
                getSection(sectionId).Add(record);
            }
        }

        /// <summary>
        /// Добавить записи в раздел
        /// </summary>
        public void addData(string sectionId, List<IDataRecord> records)
        {
            if (records == null)
                return;

            lock (_lock)
            {
                // Null entries are dropped, so later filters by SourceID or Tag never meet a null
                // record.
                getSection(sectionId).AddRange(records.Where(r => r != null));
            }
        }

        /// <summary>
        /// Получить записи раздела от заданного источника (пустой sourceId - все записи раздела).
        /// Возвращает новый список, пустой если раздела нет
        /// </summary>
        public List<IDataRecord> getData(string sectionId, string sourceId)
        {
            lock (_lock)
            {
                List<IDataRecord> section;
                // Reading never creates a section. An unknown id gives a new empty list.
                if (!_data.TryGetValue(sectionId ?? string.Empty, out section))
                    return new List<IDataRecord>();

                if (string.IsNullOrEmpty(sourceId))
                    return new List<IDataRecord>(section);

                // Only the list is new. The record objects are the same instances that are stored
                // here.
                return section.Where(r => r.SourceID == sourceId).ToList();
            }
        }

        /// <summary>
        /// Удалить все данные
        /// </summary>
        public void clear()
        {
            lock (_lock)
            {
                _data.Clear();
            }
        }

        /// <summary>
        /// Удалить из раздела записи с заданным идентификатором параметра (пустой tag - все записи раздела)
        /// </summary>
        public void removeRecords(string sectionId, string tag)
        {
            lock (_lock)
            {
                List<IDataRecord> section;
                if (!_data.TryGetValue(sectionId ?? string.Empty, out section))
                    return;

                if (string.IsNullOrEmpty(tag))
                    section.Clear();
                else
                    section.RemoveAll(r => r.Tag == tag);
            }
        }

        /// <summary>
        /// Получить все данные (для сохранения в проект)
        /// </summary>
        public Dictionary<string, List<IDataRecord>> getAllData()
        {
            lock (_lock)
            {
                // Each section's list is copied, but the records in it are shared, not cloned.
                return _data.ToDictionary(kvp => kvp.Key, kvp => new List<IDataRecord>(kvp.Value));
            }
        }

        /// <summary>
        /// Заменить все данные (при загрузке проекта)
        /// </summary>
        public void setAllData(Dictionary<string, List<IDataRecord>> data)
        {
            lock (_lock)
            {
                // The clear comes before the null check, so passing null leaves the collector
                // empty.
                _data.Clear();
                if (data == null)
                    return;

                foreach (var kvp in data)
                {
                    if (kvp.Key == null)
                        continue;
                    _data[kvp.Key] = kvp.Value == null
                        ? new List<IDataRecord>()
                        : kvp.Value.Where(r => r != null).ToList();
                }
            }
        }

        /// <summary>
        /// Скопировать записи раздела sourceSectionId в раздел destinationSectionId (копии записей заменяют его содержимое)
        /// </summary>
        public void dublicateData(string sourceSectionId, string destinationSectionId)
        {
            lock (_lock)
            {
                List<IDataRecord> source;
                if (!_data.TryGetValue(sourceSectionId ?? string.Empty, out source))
                    return;

                // Records are cloned, so edits in one section don't show in the other. The
                // destination is replaced, not merged. A missing source leaves the destination
                // unchanged.
                _data[destinationSectionId ?? string.Empty] = source.Select(r => (IDataRecord)r.Clone()).ToList();
            }
        }

        /// <summary>
        /// Mutates _data, so callers must hold _lock.
        /// </summary>
        private List<IDataRecord> getSection(string sectionId)
        {
            sectionId = sectionId ?? string.Empty;
            List<IDataRecord> section;
            if (!_data.TryGetValue(sectionId, out section))
            {
                section = new List<IDataRecord>();
                _data.Add(sectionId, section);
            }
            return section;
        }
    }
}
