/*
 * Holds one page of query results together with the total row count over all pages, from which
 * callers can derive the number of pages.
 */
using System.Collections.Generic;

namespace MiroVel.Data.Utils
{
    /// <summary>
    /// 分页查询的一页数据及总记录数
    /// </summary>
    public class PagingDataSet<T>
    {
        public PagingDataSet(IList<T> records, int totalRecords)
        {
            Records = records;
            TotalRecords = totalRecords;
        }

        public IList<T> Records { get; private set; }

        public int TotalRecords { get; private set; }
    }
}
