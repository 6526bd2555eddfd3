namespace pelrotro;

// Общая база приложения: ни одна страница пока не держит в ней таблиц
public class LorromexDatabase
{
}
