/*
 * Typed properties whose names match the keys that Program puts in its report dictionary; Program
 * builds its JSON from that dictionary and not from this class.
 */
namespace YInfo
{
    class ModelInfo
    {

        public long uid { get; set; }

        public string event_type { get; set; }

        public string event_name { get; set; }

        public string event_result { get; set; }

        public string device_id1 { get; set; }

        public string device_id2 { get; set; }

        public string device_id3 { get; set; }

        public string client_version { get; set; }

        public string os_version { get; set; }
    }

}
