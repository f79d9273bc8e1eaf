/*
 * Lets the conversion code show an information message by forwarding to
 * UserInterface.ShowInformation with the given owner.
 */
using System.Threading.Tasks;
using Avalonia.Controls;

namespace PPLogic
{
    internal static class ConverterUtility
    {
        public static Task ShowMessage( Window owner, string message )
        {
            return Dorbevo.UserInterface.ShowInformation( owner, message );
        }
    }
}
