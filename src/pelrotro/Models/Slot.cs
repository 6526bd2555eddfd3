namespace pelrotro.Models;

// Свободное время тренера
public class Slot
{
    public int Id { get; set; }
    public DateTime? DocDate { get; set; }
}
