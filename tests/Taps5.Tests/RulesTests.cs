/*
 * Unit checks, without the running site, of the page arithmetic in Paging and Pager and of two
 * Utils helpers: the item-range message and parsing with a default.
 */
using Taps5.Areas.TapsAdmin.Models.Classes;
using Taps5.Helpers;
using Taps5.Models.Lookup;
using Xunit;

namespace Taps5.Tests
{
    public class RulesTests
    {
        [Fact]
        public void PagingClampsPageAndBounds()
        {
            // 45 items at 20 a page: page 3 spans bounds 40 to 45, so it has a previous page and
            // no next one.
            var last = new Paging(45, 3, 20);
            Assert.Equal(40, last.LowerBound);
            Assert.Equal(45, last.UpperBound);
            Assert.False(last.HasNext);
            Assert.True(last.HasPrev);
            Assert.Equal(3, last.TotalPages);

            // Page 9 is clamped to the last page, 3.
            var beyond = new Paging(45, 9, 20);
            Assert.Equal(3, beyond.PageNum);

            // Fewer items than a page shrink the page size to the item count.
            var small = new Paging(5, 1, 20);
            Assert.Equal(5, small.PageSize);
            Assert.Equal(1, small.TotalPages);

            // Zero items still give page 1, with an upper bound of 0.
            var empty = new Paging(0, 0, 20);
            Assert.Equal(1, empty.PageNum);
            Assert.Equal(0, empty.UpperBound);
        }

        [Fact]
        public void PagerClampsPageAndBounds()
        {
            var first = new Pager(45, 1, 20);
            Assert.Equal(0, first.LowerBound);
            Assert.Equal(20, first.UpperBound);
            Assert.True(first.HasNext);
            Assert.False(first.HasPrev);

            var beyond = new Pager(45, 7, 20);
            Assert.Equal(3, beyond.PageNum);
            Assert.Equal(45, beyond.UpperBound);

            // A page size of 0 falls back to the item count.
            var negative = new Pager(10, 1, 0);
            Assert.Equal(10, negative.PageSize);
        }

        [Fact]
        public void ItemMessageClipsToTotal()
        {
            // Bounds 40 to 45 print as "41 to 45", counted from one.
            Assert.Equal("41 to 45 of 45 items", Utils.GetItemMessage(45, 3, 20));
            Assert.Equal("1 to 1 of 1 item", Utils.GetItemMessage(1, 1, 20));
            Assert.Equal("", Utils.GetItemMessage(0, 1, 20));
        }

        [Fact]
        public void GetValueFallsBackToDefault()
        {
            Assert.Equal(12, Utils.GetValue<int>("12"));
            Assert.Equal(5, Utils.GetValue<int>("x", 5));
            Assert.Equal(7, Utils.GetValue<int>(null, 7));
            Assert.Equal("b", Utils.GetValue("", "b"));
            Assert.Equal("a", Utils.GetValue("a", "b"));
        }
    }
}
