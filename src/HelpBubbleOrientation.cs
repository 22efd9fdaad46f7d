/*
 * Names the nine bubble placements; the host's integer orientation code is cast directly to these
 * values.
 */
namespace Sony.Vegas.HelpBubbles
{
    public enum HelpBubbleOrientation : int
    {
        HBO_BELOW_RIGHT = 0,
        HBO_ABOVE_RIGHT = 1,
        HBO_RIGHT_LOWER = 2,
        HBO_LEFT_LOWER = 3,
        HBO_BELOW_LEFT = 4,
        HBO_ABOVE_LEFT = 5,
        HBO_RIGHT_UPPER = 6,
        HBO_LEFT_UPPER = 7,
        HBO_CENTER = 8,
    }
}
