namespace LorvaRel.Objects
{
    /// <summary>
    /// An id with its display value, the shape of most pick lists the server sends.
    /// ToString gives the value, so a picker without a display binding shows it.
    /// </summary>
    public class IDValuePair
    {
        public int ID { get; set; }
        public string Value { get; set; }
        public bool Active { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
