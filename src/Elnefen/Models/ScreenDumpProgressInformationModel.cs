/*
 * Carries screen dump progress counters, each starting at zero, plus optional JSON for the
 * completed data.
 */
using Newtonsoft.Json.Linq;

namespace ALNERIO.Achievo.Models
{
    class ScreenDumpProgressInformationModel
    {
        public int TotalProgress { get; set; } = 0;

        public int CompletedSteps { get; set; } = 0;

        public int TotalItems { get; set; } = 0;

        public JObject? CompleteData { get; set; }
    }
}
