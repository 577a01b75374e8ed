/*
 * Delegate signatures for custom string serialization, plus a record pairing member names with a
 * reflection getter.
 */
namespace fastJSON
{
    public delegate string Serialize(object data);

    public delegate object Deserialize(string data);

    internal struct Getters
    {
        public string Name;
        public string lcName;
        public string memberName;
        public Reflection.GenericGetter Getter;
    }
}
