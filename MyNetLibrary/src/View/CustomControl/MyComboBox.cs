using System.Windows.Controls;

namespace MyNetLibrary.View.CustomControl
{
    /// <summary>
    /// Base combo box of the library's combo boxes.
    /// </summary>
    public class MyComboBox : ComboBox
    {
    }
}
