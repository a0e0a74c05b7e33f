/*
 * Computes item bounds for one page of a Total-item list. The constructor and the PageSize setter
 * both run SetPageSize, which clamps the size and then PageNum; assigning Total or PageNum
 * directly clamps nothing.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class Paging
    {
        private int pageSize;
        public int Total { get;set; }
        public int PageNum { get; set; }

        public Paging(int total, int pagenum, int pagesize)
        {
            Total = total;
            PageNum = pagenum;
            // SetPageSize reads Total and PageNum, so both are set first.
            SetPageSize(pagesize);
        }

        public int PageSize
        {
            get
            {
                return pageSize;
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
                return (PageNum - 1) * PageSize;
            }
            
        }

        public int UpperBound
        {
            get
            {
                // LowerBound is a zero-based start and this an exclusive end capped at Total:
                // Total 25, page 3, size 10 gives 20 to 25.
                int upper = PageNum * PageSize;
                if (Total < upper)
                {
                    upper = Total;
                }
                return upper;
            }
        }

        public bool HasNext
        {
            get
            {
                return Total > UpperBound;
            }
        }

        public bool HasPrev
        {
            get
            {
                return LowerBound > 0;
            }
        }

        public int TotalPages
        {
            get
            {
                return (int)Math.Ceiling((double) Total / (double) PageSize);
            }
        }

        private void SetPageSize(int pagesize)
        {
            // With Total 25, a size of 40 or 0 becomes 25; with Total 0 the size is kept as given.
            if ((Total < pagesize || pagesize < 1) && Total > 0)
            {
                this.pageSize = this.Total;
            }
            else
            {
                this.pageSize = pagesize;
            }
            // reset page
            if (TotalPages < PageNum)
            {
                PageNum = TotalPages;
            }
            if (PageNum < 1)
            {
                PageNum = 1;
            }
        }
    }
}
