/*
 * Names one question; system-generated comments are excluded by default because the flag starts
 * true.
 */
namespace SyreRa.Core.Entities.Requests.Conversations
{
    public class QuestionAndAnswerRequest : BaseRequest
    {
        public int QuestionId { get; set; }
        public bool ExcludeSystemGeneratedComments { get; set; } = true;
    }
}
