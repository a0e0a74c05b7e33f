/*
 * Computes paging bounds over Total items. The constructor stores the count and requested page,
 * then SetPageSize clamps the page size and page number. The read-only properties derive offsets,
 * page count and navigation flags from those values.
 */
using System;
using System.Web;

namespace Taps5.Areas.TapsAdmin.Models.Classes
{
    public class Pager
    {
        private int pageSize;

        public int Total { get; set; }
        public int PageNum { get; set; }
        public Pager(int total, int pagenum, int pagesize)
        {
            this.Total = total;
            this.PageNum = pagenum;
            SetPageSize(pagesize);
        }

        public int PageSize
        {
            get
            {
                return this.pageSize;
            }
            set
            {
                SetPageSize(value);
            }
        }

        public int LowerBound
        {

            get
            {
                // This is the zero-based index of the page's first item; page 3 with size 10
                // starts at 20.
                return (this.PageNum - 1) * this.PageSize;
            }
        }

        public int UpperBound
        {

            get
            {
                // This is the exclusive end index; page 3 with size 10 gives 30, which becomes 25
                // when Total is 25.
                int upperBound = PageNum * PageSize;
                if (Total < upperBound)
                    upperBound = Total;//so upper bound is never more than total items
                return upperBound;
            }
        }
        public bool HasNext
        {
            get
            {
                if (this.Total <= this.UpperBound)
                    return false;

                else
                    return true;

            }
        }

        public bool HasPrev
        {
            get
            {
                if (LowerBound <= 0)
                    return false;

                else
                    return true;
            }
        }

        public int TotalPages
        {

            get
            {
                return (int)Math.Ceiling((double)Total / (double)PageSize);
            }
        }
        /// <summary>
        /// A size above Total or below 1 becomes Total, giving one page, unless Total is 0. PageNum
        /// is then clamped into 1..TotalPages; for example, Total 25, size 10 and page 5 gives page
        /// 3.
        /// </summary>
        private void SetPageSize(int pagesize)
        {
            if (Total < pagesize || pagesize < 1)
            {
                if (Total > 0)
                    pageSize = Total;
                else
                    pageSize = pagesize;
            }
            else
            {
                pageSize = pagesize;
            }
            if (TotalPages < PageNum)
                PageNum = TotalPages;
            // This runs after the upper clamp, so an empty list (TotalPages 0) still reports page
            // 1.
            if (PageNum < 1)
                PageNum = 1;
        }
    }
}
