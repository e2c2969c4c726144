/*
 * Empty ReactiveUI view model with no properties or commands.
 */
using ReactiveUI;

namespace ALNERIO.Achievo.ViewModels
{
    public class ExternalWebViewModel : ReactiveObject
    {
        public ExternalWebViewModel() { }
    }
}
