/*
 * Four tab kinds with explicit values 0 to 3.
 */
namespace RalriVio.Enums
{
    public enum TabTypes
    {
        player_parent=0,player=1,parent=2,
        staff =3
    }
}
