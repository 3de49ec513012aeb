/*
 * Declares a class in the core model namespace with no members.
 */
namespace EventApp.Core.Model
{
    public class RankingDialougeResponse
    {
    }
}
