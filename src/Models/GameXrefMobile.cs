/*
 * Adds CombinedAddress to GamesXref: address, city, state and zip joined with ", ", or empty
 * whenever Address is null or empty, whatever the other parts hold.
 */
namespace RalriVio.Models
{
    public class GameXrefMobile : LorvaRel.Objects.GamesXref
    {
        public string CombinedAddress 
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Address))
                    return this.Address + ", " + this.City + ", " + this.State + ", " + this.Zip;
                else return string.Empty;
            }
        }
    }
}
