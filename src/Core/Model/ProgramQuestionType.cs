/*
 * Declares an enum in the core model namespace with no named members.
 */
namespace EventApp.Core.Model
{
    public enum ProgramQuestionType
    {
    }
}
