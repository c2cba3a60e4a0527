/*
 * Names mark shapes by position: tees, plus, corners, edges, Custom and None.
 */
namespace QUADG
{
    public enum MarkType { TopTee, BotTee, LeftTee, RightTee, Plus,
                           BotLeftCorn, TopLeftCorn, TopRightCorn, BotRightCorn,
                           LeftEdge, RightEdge, TopEdge, BotEdge, Custom, None }
}
