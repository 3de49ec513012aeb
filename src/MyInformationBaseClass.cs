namespace EventApp
{
    /// <summary>One row of the my-information list: a key and its value.</summary>
    public class MyInformationBaseClass
    {
        public int Id { get; set; }
        public int participantId { get; set; }
        public string KeyInformation { get; set; }
        public string KeyValue { get; set; }
    }
}
