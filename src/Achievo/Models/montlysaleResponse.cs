/*
 * Monthly sales figures keyed by a month label, with nullable quantity and value so a month can
 * report no data.
 */
using System.Collections.Generic;
namespace ALNERIO.Achievo.Models
{
    public class montlysaleResponse
    {
        public montlysaleResponse()
        {
        }
        public class MonthlySale
        {
            public string month { get; set; }
            public int? quantity { get; set; }
            public double? value { get; set; }
        }
        public class MonthlySaleList
        {
            public List<MonthlySale> monthlySales { get; set; }
        }
    }
}
