namespace RenleDex.Forms.PageModels
{
    /// <summary>What the web access scanner page is opened for: the entity and event, the event code
    /// of a private event (empty for a public one), the module and the page's title and buttons.</summary>
    public class WebAccessPageModel
    {
        public int EntityId { get; set; }
        public int EventId { get; set; }
        public string EventCode { get; set; }
        public string WebAccessModule { get; set; }
        public string Title { get; set; }
        public bool OverrideBackButton { get; set; }
        public int OverrideRightButton { get; set; }
    }
}
