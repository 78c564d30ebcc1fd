/*
 * Declares an empty class with no fields or methods.
 */
namespace CoreEntity.DAL
{
    public class PushFeedbackBAL
    {
    }
}
