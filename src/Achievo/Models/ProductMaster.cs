/*
 * A product record with loosely typed attributes, and a root whose ProductList binds by property
 * name.
 */
using System.Collections.Generic;
namespace ALNERIO.Achievo.Models
{
    public class ProductMaster
    {
        public string id { get; set; }
        public string externalIdentifier { get; set; }
        public List<object> attributes { get; set; }
        public string productMasterId { get; set; }
        public bool online { get; set; }
    }

    public class ProductMasterRoot
    {
        public List<ProductMaster> ProductList { get; set; }
    }
}
