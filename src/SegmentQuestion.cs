using System.Collections.Generic;

namespace EventApp
{
    public class SegmentQuestion
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ChoiceType Type { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// The saved answer of a free-text question.
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// The saved choice id of a choice question, 0 when none is saved.
        /// </summary>
        public int SelectedChoice { get; set; }
        public List<SegmentChoice> Choices { get; set; } = new List<SegmentChoice>();
    }
}
