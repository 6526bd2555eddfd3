/*
 * A trainer from the server; MainPage2 hands its Service on to DescriptionPage as PayService.
 */
namespace pelrotro.Models;

// Тренер
public class Employ
{
    public int Id { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string TypeName { get; set; }
    public string Education { get; set; }
    public string Stag { get; set; }
    public Service Service { get; set; }
}
