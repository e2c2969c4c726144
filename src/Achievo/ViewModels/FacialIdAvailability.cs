/*
 * Lists three facial ID states: available, none, or denied.
 */
namespace ALNERIO.Achievo.ViewModels
{
    public enum FacialIdAvailability
    {
        Available,
        NoFacialId,
        Denied
    }
}
