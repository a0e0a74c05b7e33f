/*
 * Holds one node of a menu tree: string item and parent ids, a title, depth, left and right
 * values, and label and name strings.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class MenuStructureList
    {
        public string item_id { get; set; }
        public string parent_id { get; set; }
        public string title { get; set; }
        public int depth { get; set; }
        /// <summary>
        /// Typed Object, unlike the int right, so it may hold any value or null.
        /// </summary>
        public Object left { get; set; }
        public int right { get; set; }
        public int MenuStructureId { get; set; }
        public string NavigationLabel { get; set; }
        public string TitleAttribute { get; set; }
        public string PageName { get; set; }
        public string MenuName { get; set; }
    }
}
