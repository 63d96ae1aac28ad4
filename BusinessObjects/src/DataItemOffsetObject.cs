/*
 * Tracks an index range, an offset and an overlap flag for every data item type in
 * ModuleConfig.DITypeList, one OffsetItem per type in a SortedList keyed by type. The default
 * constructor creates zeroed entries, the copy constructor deep-copies each entry, and Clear
 * zeroes them again. SetFromFlowchartXRef fills only the index ranges, from one chart's
 * cross-reference rows, and leaves Offset and DeleteOverlap as they were.
 */
using System;
using System.Collections.Generic;
using AppUtilities;
using static BusinessObjects.DeviceConfig;

namespace BusinessObjects
{
    public class DataItemOffsetObject
    {
        public class OffsetItem
        {
            public DITypes Type;
            public int FirstItemIndex;
            public int LastItemIndex;
            public int Offset;
            public bool DeleteOverlap;

            public OffsetItem(DITypes type)
            {
                Type = type;
                FirstItemIndex = 0;
                LastItemIndex = 0;
                Offset = 0;
                DeleteOverlap = false;
            }
            /// <summary>
            /// Copies field by field, so the new item can change without affecting the source.
            /// </summary>
            public OffsetItem(OffsetItem oiSource)
            {
                Type = oiSource.Type;
                FirstItemIndex = oiSource.FirstItemIndex;
                LastItemIndex = oiSource.LastItemIndex;
                Offset = oiSource.Offset;
                DeleteOverlap = oiSource.DeleteOverlap;
            }

        }
        /// <summary>
        /// Readonly fixes only the list reference; callers reach and modify the entries through
        /// OffsetItems.
        /// </summary>
        private readonly SortedList<DITypes, OffsetItem> _OffsetItems;
        public SortedList<DITypes, OffsetItem> OffsetItems { get { return _OffsetItems; } }


        public DataItemOffsetObject()
        {
            _OffsetItems = new SortedList<DITypes, OffsetItem>(ModuleConfig.DITypeList.Count);
            foreach (DITypes type in ModuleConfig.DITypeList)
            {
                _OffsetItems.Add(type, new OffsetItem(type));
            }
        }
        
        /// <summary>
        /// The source must hold an entry for every type in DITypeList, or its indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public DataItemOffsetObject(DataItemOffsetObject diooSource)
        {
            _OffsetItems = new SortedList<DITypes, OffsetItem>(ModuleConfig.DITypeList.Count);
            foreach (DITypes type in ModuleConfig.DITypeList)
            {
                OffsetItem newItem = new OffsetItem(diooSource.OffsetItems[type]);
                _OffsetItems.Add(type,newItem);
            }
        }
        public void Clear()
        {
            foreach (DITypes type in ModuleConfig.DITypeList)
            {
                _OffsetItems[type].FirstItemIndex = 0;
                _OffsetItems[type].LastItemIndex = 0;
                _OffsetItems[type].Offset = 0;
                _OffsetItems[type].DeleteOverlap = false;
            }
        }
        public void SetFromFlowchartXRef(XRef xref, FlowChart chart)
        {

            foreach (OffsetItem item in _OffsetItems.Values)
            {
                // Starting First at 32767 lets Math.Min accept any real index, and Last starts at
                // 0 for Math.Max.
                item.FirstItemIndex = 32767;
                item.LastItemIndex = 0;
            }
            XRefDS.DataItemXrefRow[] xrefs = xref.GetAllReferences(chart);
            foreach (XRefDS.DataItemXrefRow row in xrefs)
            {
                // Every row's DI_Type must already be a key in the list, or the indexer throws.
                DITypes dType = (DITypes)row.DI_Type;
                _OffsetItems[dType].FirstItemIndex = Math.Min(_OffsetItems[dType].FirstItemIndex, row.DI_Index);
                _OffsetItems[dType].LastItemIndex = Math.Max(_OffsetItems[dType].LastItemIndex, row.DI_Index);
            }
            foreach (OffsetItem item in _OffsetItems.Values)
            {
                // Types with no references still hold 32767..0 at this point, and this clamps them
                // to 0..0, the same range as a type referenced only at index 0. For example,
                // indices 4, 9 and 2 give 2..9.
                item.FirstItemIndex = Math.Min(item.FirstItemIndex, item.LastItemIndex);
            }
        }
    }
}
