/*
 * Pairs an invoice submission error message with its model state, both null until they are set.
 */
namespace ALNERIO.Achievo.Models;
public class InvoiceSubmissionError
{
	public string message { get; set; }
	public InvoiceModelState modelState { get; set; }
}
