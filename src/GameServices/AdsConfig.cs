/*
 * Data holder for one ad setting: a platform, an ad type and a name/value pair.
 */
using GameJSON;

namespace GameServices
{
    public class AdsConfig
    {
        public string platform { get; set; }
        public string type { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
