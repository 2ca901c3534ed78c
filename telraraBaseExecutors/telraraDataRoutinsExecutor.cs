/*
 * Routes data-record queries to one in-memory CDataCollector that initialize creates, so
 * initialize must run before execute. The collector handles adding, reading, removing and copying
 * sections, and exporting or replacing the whole store. Each handler reads its inputs as named
 * query parameters, and the reading handlers write their results back into the same query. Two
 * threshold searches share one scan: it finds the earliest relative time at which a record crosses
 * a value, and the latest relative time present in the scanned records.
 */
using telrara.Data;
using telrara.Data.Filters;
using telrara.Info;
using System.Collections.Generic;

namespace telrara.Executors
{
    public class telraraDataRoutinsExecutor : CExecutor
    {
        /// <summary>
        /// Holds every record this executor manages. Each call to initialize assigns a new
        /// collector, so data held by the previous one is no longer reachable from here.
        /// </summary>
        private CDataCollector _collector;

        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            _collector = new CDataCollector();

            addOperationCode((int)QueryCode.ADD_DATA_RECORD);
            addOperationCode((int)QueryCode.ADD_DATA_RECORDS);
            addOperationCode((int)QueryCode.GET_RECORDS);
            addOperationCode((int)QueryCode.REMOVE_ALL_RECORDS);
            addOperationCode((int)QueryCode.REMOVE_RECORDS);
            addOperationCode((int)QueryCode.GET_RELATIVE_TIME_VALUE_GREATER);
            addOperationCode((int)QueryCode.GET_RELATIVE_TIME_VALUE_LOWER);
            addOperationCode((int)QueryCode.GET_ALL_DATA);
            addOperationCode((int)QueryCode.SET_ALL_DATA);
            addOperationCode((int)QueryCode.DUBLICATE_DATA_SECTION);
        }




        /// <summary>
        /// A null query is ignored, and operation codes without a case fall through the switch with
        /// no effect.
        /// </summary>
        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            int operationCode = query.OperationCode;
            switch (operationCode)
            {
                case (int)QueryCode.ADD_DATA_RECORD:
                    {
                        addDataRecord(query);
                        break;
                    }
                case (int)QueryCode.ADD_DATA_RECORDS:
                    {
                        addDataRecords(query);
                        break;
                    }
                case (int)QueryCode.GET_RECORDS:
                    {
                        getRecords(query);
                        break;
                    }
                case (int)QueryCode.REMOVE_ALL_RECORDS:
                    {
                        removeAllRecords(query);
                        break;
                    }
                case (int)QueryCode.REMOVE_RECORDS:
                    {
                        removeRecords(query);
                        break;
                    }
                case (int)QueryCode.GET_RELATIVE_TIME_VALUE_GREATER:
                    {
                        getRelativeTimeValueGreater(query);
                        break;
                    }
                case (int)QueryCode.GET_RELATIVE_TIME_VALUE_LOWER:
                    {
                        getRelativeTimeValueLower(query);
                        break;
                    }
                case (int)QueryCode.GET_ALL_DATA:
                    {
                        getAllData(query);
                        break;
                    }
                case (int)QueryCode.SET_ALL_DATA:
                    {
                        setAllData(query);
                        break;
                    }
                case (int)QueryCode.DUBLICATE_DATA_SECTION:
                    {
                        dublicateDataSection(query);
                        break;
                    }
            }
        }
        #endregion

        private void addDataRecord(IQuery query)
        {
            // Missing parameters fall back to a null record and an empty section id. Both are
            // passed to the collector as they are.
            IDataRecord rec = query.getParameter<IDataRecord>("DataRecord", null);
            string sectionId = query.getParameter<string>("SectionId", string.Empty);

            _collector.addData(sectionId, rec);
        }

        private void addDataRecords(IQuery query)
        {
            List<IDataRecord> records = query.getParameter<List<IDataRecord>>("DataRecords", null);
            string sectionId = query.getParameter<string>("SectionId", string.Empty);

            _collector.addData(sectionId, records);
        }

        private void getRecords(IQuery query)
        {
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);

            List<IDataRecord> data = _collector.getData(sectionId, sourceId);

            // The result uses the same "DataRecords" key that ADD_DATA_RECORDS reads, so a list
            // read here can be added to another section unchanged.
            query.setParameter("DataRecords", data);
        }

        private void removeAllRecords(IQuery query)
        {
            // Clears the whole collector; the query's parameters are not read.
            _collector.clear();
        }

        private void removeRecords(IQuery query)
        {
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            // Without a "Tag" parameter, an empty string is passed as the tag.
            string tag = query.getParameter<string>("Tag", string.Empty);

            _collector.removeRecords(sectionId, tag);
        }

        /// <summary>
        /// RelativeTime becomes the smallest RelativeTime among records whose Value is strictly
        /// above the threshold, and MaxCalculationTime the largest RelativeTime among all scanned
        /// records. For example, with Value 10 and records (t=1, v=5), (t=2, v=12), (t=3, v=15),
        /// the results are RelativeTime 2 and MaxCalculationTime 3. With Value 20 they are NaN and
        /// 3, and with no records both are NaN.
        /// </summary>
        private void getRelativeTimeValueGreater(IQuery query)
        {
            // NaN marks "nothing found yet". Plain comparisons with NaN are always false, so the
            // loop tests it with IsNaN.
            double relativeTime = double.NaN;
            double maxCalcTime = double.NaN;

            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);
            IDataFilter filter = query.getParameter<IDataFilter>("DataFilter", null);
            double value = query.getParameter<double>("Value", 0);
            List<IDataRecord> data = _collector.getData(sectionId, sourceId);

            // With a filter, both results come only from the records the filter returns.
            if (filter != null)
            {
                data = filter.filter(data);
            }

            for (int i = 0; i < data.Count; i++)
            {
                IDataRecord rec = data[i];

                // Strict comparison: a record equal to the threshold does not count.
                if (rec.Value > value)
                {
                    if (double.IsNaN(relativeTime) || relativeTime > rec.RelativeTime)
                        relativeTime = rec.RelativeTime;
                }

                // The maximum is taken over every record, not only those above the threshold. A
                // NaN RelativeTime with a numeric MaxCalculationTime therefore means data existed
                // but none crossed the value.
                if (double.IsNaN(maxCalcTime) || maxCalcTime < rec.RelativeTime)
                {
                    maxCalcTime = rec.RelativeTime;
                }
            }

            query.setParameter("RelativeTime", relativeTime);
            query.setParameter("MaxCalculationTime", maxCalcTime);
        }

        /// <summary>
        /// Mirrors the greater-than search with a strict less-than test. For example, with Value 10
        /// and records (t=1, v=12), (t=2, v=8), (t=3, v=4), the results are RelativeTime 2 and
        /// MaxCalculationTime 3.
        /// </summary>
        private void getRelativeTimeValueLower(IQuery query)
        {
            double relativeTime = double.NaN;
            double maxCalcTime = double.NaN;

            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);
            IDataFilter filter = query.getParameter<IDataFilter>("DataFilter", null);
            double value = query.getParameter<double>("Value", 0);
            List<IDataRecord> data = _collector.getData(sectionId, sourceId);

            if (filter != null)
            {
                data = filter.filter(data);
            }

            for (int i = 0; i < data.Count; i++)
            {
                IDataRecord rec = data[i];

                if (rec.Value < value)
                {
                    if (double.IsNaN(relativeTime) || relativeTime > rec.RelativeTime)
                        relativeTime = rec.RelativeTime;
                }

                if (double.IsNaN(maxCalcTime) || maxCalcTime < rec.RelativeTime)
                {
                    maxCalcTime = rec.RelativeTime;
                }
            }

            query.setParameter("RelativeTime", relativeTime);
            query.setParameter("MaxCalculationTime", maxCalcTime);
        }

        private void getAllData(IQuery query)
        {
            // Uses the same "Data" key that SET_ALL_DATA reads, so a snapshot taken here can be
            // passed back to restore the store.
            query.setParameter("Data", _collector.getAllData());
        }

        private void setAllData(IQuery query)
        {
            Dictionary<string, List<IDataRecord>> data = query.getParameter<Dictionary<string, List<IDataRecord>>>("Data");

            _collector.setAllData(data);
        }

        private void dublicateDataSection(IQuery query)
        {
            // Both ids default to empty. Records are copied from the source section into the
            // destination section.
            string sourceSectionId = query.getParameter<string>("SourceSectionId", string.Empty);
            string destinationSectionId = query.getParameter<string>("DestinationSectionId", string.Empty);

            _collector.dublicateData(sourceSectionId, destinationSectionId);
        }
    }
}
