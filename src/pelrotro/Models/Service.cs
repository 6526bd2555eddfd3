namespace pelrotro.Models;

// Услуга тренера
public class Service
{
    public int Id { get; set; }
}
