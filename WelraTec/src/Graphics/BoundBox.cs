/*
 * Declares an internal class with no members.
 */
namespace WelraTec.Graphics
{
    class BoundBox
    {
    }
}
