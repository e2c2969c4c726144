/*
 * Holds the strings reported under "name" in an invoice's model state; the list is null until it
 * is assigned.
 */
namespace ALNERIO.Achievo.Models;
public class InvoiceModelState
{
    public List<string> name { get; set; }
}
