/*
 * Declares an internal class Registrate with no members.
 */
namespace Core
{
    internal class Registrate
    {
    }
}
