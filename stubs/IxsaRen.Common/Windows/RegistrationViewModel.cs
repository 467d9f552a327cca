// Stand-in for the registration view model of the maker's registration library, which can't be
// had. RegistrationDetailsWindow takes it, and its XAML binds nothing, so it has no members.
namespace IxsaRen.Windows
{
    public class RegistrationViewModel
    {
    }
}
