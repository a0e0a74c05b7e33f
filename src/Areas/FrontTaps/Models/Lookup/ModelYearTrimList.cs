/*
 * Represents one model/trim/engine/transmission/year combination. It keeps each part's id and
 * display name side by side; nothing ties a name to its id. RowNum is a plain int that defaults to
 * 0 when not set.
 */
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class ModelYearTrimList
    {
        public int id { get; set; }
        public int idModel { get; set; }
        public int idTrim { get; set; }
        public int idEngine { get; set; }
        public int idTransmission { get; set; }
        public int idYear { get; set; }
        public int RowNum { get; set; }

        public string ModelName { get; set; }
        public string TrimName { get; set; }
        public string EngineName { get; set; }
        public string TransmissionName { get; set; }
        public string Year { get; set; }
    }
}
