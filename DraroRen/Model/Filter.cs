namespace DraroRen.Model
{
    /// <summary>
    /// Plain row state: an id, a name, a check flag and a color string.
    /// </summary>
    class Filter
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool RowCheck { get; set; }
        public string Color { get; set; }
    }
}
