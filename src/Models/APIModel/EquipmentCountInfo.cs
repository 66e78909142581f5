/*
 * Holds separate counts of instruments, uniforms and miscellaneous equipment items.
 */
namespace RalriVio.Models.APIModel
{
    public class EquipmentCountInfo
    {
        public int InstrumentsCount { get; set; }
        public int UniformsCount { get; set; }
        public int MiscellaneousCount { get; set; }
    }
}
