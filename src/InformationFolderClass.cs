using System.Collections.Generic;

namespace EventApp
{
    /// <summary>
    /// A folder of the information list; ListInformationItems holds the icon URLs of its items.
    /// </summary>
    public class InformationFolderClass
    {
        public int srNo { get; set; }
        public int Id { get; set; }
        public string InformationFolderTitle { get; set; }
        public string InformationFolderImage { get; set; }
        public List<string> ListInformationItems { get; set; }
        public bool IsFolder { get; set; }
        public string ContentType { get; set; }
        public string ContentUrl { get; set; }
    }
}
