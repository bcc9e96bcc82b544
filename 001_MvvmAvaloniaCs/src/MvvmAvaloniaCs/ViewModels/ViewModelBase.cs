/*
 * Empty base class shared by the view models, adding no members.
 */
namespace AvaloniaMVVM.ViewModels;

public class ViewModelBase
{
}
