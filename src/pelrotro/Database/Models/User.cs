namespace pelrotro.Database.Models;

public class User
{
    public int Id { get; set; }

    // Данные Face ID, сохранённые сервером
    public string? FaceInfo { get; set; }

    // Действующий абонемент
    public bool IsAllowPay { get; set; }
}
