/*
 * Defines the bodies for invoice submission, resubmission and coupon claims, and the field lists
 * that describe a claim form. InvoiceSubmissionRequest carries header attributes, line items and
 * submission state. InvoiceClaimFieldsResponse and InvoiceClaimField list header and line-item
 * fields through FieldArray. The New and ReSubmission requests each declare their own
 * SalesLineItem, addAttr and DataType. Those are separate types, so data moves between them member
 * by member, and the resubmission adds ids for the claim and for each line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest;

namespace ALNERIO.Achievo.Models
{
    public class InvoiceSubsmissionRequestModel
    {
        public InvoiceSubsmissionRequestModel()
        {
        }
        public class InvoiceSubmissionRequest
        {
            public class SalesLineItem
            {
                /// <summary>
                /// Each line item gets a fresh GUID string when it is created. Two otherwise equal
                /// lines therefore still carry distinct values that can pick one of them out.
                /// </summary>
                public string itemToDelete { get; set; } = Guid.NewGuid().ToString();
                public string product { get; set; }
                public string productName { get; set; }
                /// <summary>
                /// Quantity and value are held as text while totalAmt is a double, so any
                /// arithmetic on them needs a parse first.
                /// </summary>
                public string quantity { get; set; }
                public string value { get; set; }
                public string attributeJson { get; set; }
                public List<addAttr> additionalAttributes { get; set; }
                public double totalAmt { get; set; }
            }

            public class addAttr
            {
                public string name { get; set; } = "";
                public string valueAsString { get; set; } = "";
                /// <summary>
                /// Starts as an empty DataType rather than null, so dataType.name can be read on a
                /// freshly created attribute.
                /// </summary>
                public DataType dataType { get; set; } = new DataType();
                public bool isKey { get; set; }
                public int sortOrder { get; set; }
            }
            public class DataType
            {
                public int index { get; set; }
                public string displayName { get; set; } = "";
                public string name { get; set; } = "";
            }
            public class Attribute
            {
                public string name { get; set; }
                public DataType dataType { get; set; }
                public string valueAsString { get; set; }
                public int sortOrder { get; set; }
            }
            public string totalAmount { get; set; }
            public string invoiceNumber { get; set; }
            public string dateOfSale { get; set; }
            public string claimConfigurationId { get; set; }
            /// <summary>
            /// ObservableCollection raises change notifications as lines are added or removed,
            /// unlike the plain lists in the New and ReSubmission requests.
            /// </summary>
            public ObservableCollection<SalesLineItem> salesLineItems { get; set; }
            public List<addAttr> attributes { get; set; }
            /// <summary>
            /// Distinct from attributes above: the name differs only in case, and it holds
            /// FieldArray entries instead of addAttr.
            /// </summary>
            public List<FieldArray> Attributes { get; set; }

            public bool IsInvoiceFileUploaded { get; set; } = true;
            /// <summary>
            /// Read from Global.userdata when the request object is created. If Global.userdata is
            /// null at that moment, construction throws NullReferenceException.
            /// </summary>
            public string userId { get; set; } = Global.userdata.id;
            public string referenceId { get; set; }
            public string submissionId { get; set; }
            public bool IsInvoiceSubmited { get; set; }
            public string InvoiceID { get; set; }
            public string Orgcode { get; set; }
        }

        public class InvoiceClaimFieldsResponse
        {
            public List<FieldArray> headerFields { get; set; }
            public List<FieldArray> lineItemFields { get; set; }
        }

        public class InvoiceSuccessResponse
        {
            public string InvoiceID { get; set; }
        }

        public class FieldArray
        {
            public string id { get; set; }
            public string source { get; set; }
            public string destination { get; set; }
            /// <summary>
            /// The getter reads through to source, so name always reports whatever source currently
            /// holds.
            /// </summary>
            public string name { get { return source; } set { value = source; } }
            public DataType dataType { get; set; }
            public bool required { get; set; }
            public bool isKey { get; set; }
            public int sortOrder { get; set; }
            public string valueAsString { get; set; }
        }

        /// <summary>
        /// Resubmission form of the request. It adds id for the submission being resubmitted and
        /// lineItemId on each line, and its lines carry no itemToDelete or totalAmt.
        /// </summary>
        public class InvoiceReSubmissionRequestNew
        {
            public class SalesLineItem
            {

                public string product { get; set; }
                public string productName { get; set; }
                public string quantity { get; set; }
                public string value { get; set; }
                public string attributeJson { get; set; }
                public string lineItemId { get; set; }
                public List<addAttr> additionalAttributes { get; set; }
            }

            public class addAttr
            {
                public string name { get; set; } = "";
                public string valueAsString { get; set; } = "";
                public DataType dataType { get; set; } = new DataType();
                public bool isKey { get; set; }
                public int sortOrder { get; set; }
            }
            public class DataType
            {
                public int index { get; set; }
                public string displayName { get; set; } = "";
                public string name { get; set; } = "";
            }

            public string invoiceNumber { get; set; }
            public string dateOfSale { get; set; }
            public string claimConfigurationId { get; set; }
            public string id { get; set; }
            public List<SalesLineItem> salesLineItems { get; set; }
            public List<addAttr> attributes { get; set; }
        }
        /// <summary>
        /// A slimmer body than InvoiceSubmissionRequest. It holds only invoice number, sale date,
        /// configuration id, lines and attributes, with no user, reference, total or status
        /// members.
        /// </summary>
        public class InvoiceSubmissionRequestNew
        {
            public class SalesLineItem
            {

                public string product { get; set; }
                public string productName { get; set; }
                public string quantity { get; set; }
                public string value { get; set; }
                public string attributeJson { get; set; }
                public List<addAttr> additionalAttributes { get; set; }
            }

            public class addAttr
            {
                public string name { get; set; } = "";
                public string valueAsString { get; set; } = "";
                public DataType dataType { get; set; } = new DataType();
                public bool isKey { get; set; }
                public int sortOrder { get; set; }
            }
            public class DataType
            {
                public int index { get; set; }
                public string displayName { get; set; } = "";
                public string name { get; set; } = "";
            }

            public string invoiceNumber { get; set; }
            public string dateOfSale { get; set; }
            public string claimConfigurationId { get; set; }
            public List<SalesLineItem> salesLineItems { get; set; }
            public List<addAttr> attributes { get; set; }
        }

        public class InvoiceClaimField
        {
            public List<FieldArray> headerFields { get; set; }
            public List<FieldArray> lineItemFields { get; set; }
        }


        public class CouponSubmissionRequest
        {
            public List<string> coupons { get; set; }
            public string referenceId { get; set; }
            public string submissionId { get; set; }
            /// <summary>
            /// isWeb is a string, so by default it holds the text "false" rather than a boolean.
            /// </summary>
            public string isWeb { get; set; } = "false";
            /// <summary>
            /// Like InvoiceSubmissionRequest.userId, this is taken from Global.userdata at
            /// construction, so the same null rule applies.
            /// </summary>
            public string userId { get; set; } = Global.userdata.id;
            public string Orgcode { get; set; }
        }

        public class DealerRes
        {
            public string message { get; set; }
        }

    }
}
