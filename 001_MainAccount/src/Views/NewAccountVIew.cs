/*
 * Empty class with only a parameterless constructor and no state.
 */
using Tizen.NUI.Components;
using Tizen.NUI;

namespace MainAccount.Views
{
    internal class NewAccountVIew {
        public NewAccountVIew()
        {
        }
    }
}
