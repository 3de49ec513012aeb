namespace EventApp.Models
{
    public class ApplicationInstanceTags
    {
        public int Id { get; set; }
        /// <summary>
        /// The event the tag belongs to.
        /// </summary>
        public int ApplicationInstanceId { get; set; }
        public string TagName { get; set; }
    }
}
