/*
 * Adds SchoolActivity to FAEquipment, joining SchoolName and ProgramName with " - ".
 */
namespace RalriVio.Models
{
    public class FAEquipmentCell : LorvaRel.Objects.FAEquipment
    {
        public string SchoolActivity { 
            get
            {
                return SchoolName + " - " + ProgramName;
            } 
        }
    }
}
