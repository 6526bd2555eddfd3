namespace pelrotro.Views.Window;

public class FilterPage
{
    // Кнопка фильтра клубов: Value — TypeName клуба или «Все»
    public class FilterItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsSelect { get; set; }
    }
}
