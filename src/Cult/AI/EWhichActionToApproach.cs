/*
 * Action kinds for this choice; Sermon is the only member.
 */
namespace Cult.AI
{
    public enum EWhichActionToApproach
    {
        Sermon
    }
}
