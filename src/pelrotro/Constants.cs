namespace pelrotro;

public static class Constants
{
    // Адрес сервера клуба: настройка PELROTRO_SERVER_URL (переменная окружения)
    public static string MelraliaUrl { get; set; } =
        Environment.GetEnvironmentVariable("PELROTRO_SERVER_URL") ?? "https://melralia.example/";

    // Сессия вошедшего пользователя: настройка PELROTRO_SESSION, по умолчанию новая
    public static string SessionGuid { get; set; } =
        Environment.GetEnvironmentVariable("PELROTRO_SESSION") ?? Guid.NewGuid().ToString();

    // Клуб пользователя (Club.Tid)
    public static int ClubId { get; set; }
}
