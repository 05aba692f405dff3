/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Windows;
using System.Windows.Controls;


namespace LorroRix
{
    class NoUse
    {
    }
}
