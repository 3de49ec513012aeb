/*
 * Names two kinds of choice: SingleChoice and FreeText.
 */
namespace EventApp
{
    public enum ChoiceType
    {
        SingleChoice,
        FreeText
    }
}
