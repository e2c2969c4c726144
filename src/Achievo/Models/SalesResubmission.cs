/*
 * Shapes for resubmitting a sales claim. Resubmission carries the invoice, sale date, attributes
 * and line items, and each SalesLineItems entry carries product, quantity, value and its own
 * attributes. Attributes appear both as raw strings and as typed lists of AttributesDto or
 * AdditionalAttributesDto, each tagged with a DataTypes descriptor. Nothing in these classes keeps
 * the two forms in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Same fields as AttributesDto, kept as a separate type for line-item attributes.
    /// </summary>
    public class AdditionalAttributesDto
    {
        public string name { get; set; }
        public string valueAsString { get; set; }
        public DataTypes dataType { get; set; }
        public int sortOrder { get; set; }
        public bool isKey { get; set; }
    }
    public class AttributesDto
    {
        public string name { get; set; }
        public string valueAsString { get; set; }
        public DataTypes dataType { get; set; }
        public int sortOrder { get; set; }
        public bool isKey { get; set; }
    }

    public class DataTypes
    {
        public string displayName { get; set; }
        public string name { get; set; }
        public int index { get; set; }
    }

    public class Resubmission
    {
        public string id { get; set; }

        public string userId { get; set; }

        public string claimConfigurationId { get; set; }
        
        public string invoiceNumber { get; set; }
        
        /// <summary>
        /// Non-nullable, so an absent date leaves DateTime's default.
        /// </summary>
        public DateTime dateOfSale { get; set; }
        
        public string attributes { get; set; }
        
        /// <summary>
        /// ObservableCollection raises change events when items are added or removed, so bound
        /// lists update.
        /// </summary>
        public ObservableCollection<AttributesDto> attributesDto { get; set; }
        
        public ObservableCollection<SalesLineItems> salesLineItems { get; set; }
        
        public List<string> uploadedFiles { get; set; }
        public bool disableInvoice { get; set; }

    }

    public class SalesLineItems
    {
        public string lineItemId { get; set; }
        
        public string product { get; set; }
        
        public int quantity { get; set; }
        
        public double value { get; set; }
        
        public string attributeJson { get; set; }
        public string additionalAttributes { get; set; }
        public List<AdditionalAttributesDto> additionalAttributesDto { get; set; }
    }
}
