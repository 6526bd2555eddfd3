/*
 * A club as the server returns it; choosing one on the home tab stores its Tid in
 * Constants.ClubId.
 */
namespace pelrotro.Models;

public class Club
{
    public int Tid { get; set; }
    public string Name { get; set; }
    // CLUB или STUDIO
    public string TypeName { get; set; }
    public string Address { get; set; }
    public string WorkTime { get; set; }
    public string PhoneNumber { get; set; }
    // 1 — правила клуба, 2 — договор оферты
    public int IdTypeDoc { get; set; }
}
