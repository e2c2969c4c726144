/*
 * Holds one screen dump entry: an id starting at zero, an optional name and path, and optional
 * JSON data.
 */
using Newtonsoft.Json.Linq;
using ZXing;

namespace ALNERIO.Achievo.Models
{
    class ScreenDumpItemObjectModel
    {
        public int Id { get; set; } = 0;

        public string? Name { get; set; }

        public string? Path { get; set; }

        public JObject? Data { get; set; }
    }
}
