/*
 * Links a model, trim, engine and transmission by their int ids, with each one's name carried as a
 * string alongside.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ModelTrimEngineTransList
    {
        public int  id {get;set;}

public int RowNum   { get;set; }
public int idModel  { get;set; }
public int idTrim   { get;set; }
public int idEngine { get;set; }
public int idTransmission { get;set; }
public string ModelName { get;set; }
public string TrimName { get;set; }
public string TransmissionName { get;set; }
public string EngineName { get;set; }
   }
}
