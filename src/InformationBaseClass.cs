namespace EventApp
{
    /// <summary>
    /// A top-level information row of the list; srNo is its place among the top-level items, from 1.
    /// </summary>
    public class InformationBaseClass
    {
        public int srNo { get; set; }
        public int Id { get; set; }
        public string InformationTitle { get; set; }
        public string InformationImage { get; set; }
        public bool IsFolder { get; set; }
        public string ContentType { get; set; }
        public string ContentUrl { get; set; }
    }
}
